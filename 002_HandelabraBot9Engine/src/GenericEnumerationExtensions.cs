using System;
using System.Collections.Generic;
using System.Linq;

public static class GenericEnumerationExtensions
{
    /// <summary>
    /// Joins items as "a, b and c". With both flags set the last gap reads " and/or ". An empty or
    /// null list yields an empty string.
    /// </summary>
    public static string ToCommaList<T>(this IEnumerable<T> list, bool useWordAnd = false, bool useWordOr = false, Func<T, string> selectPredicate = null, Func<T, string> outputPredicate = null)
    {
        string output = "";
        if (list != null)
        {
            // Count and ElementAt are re-evaluated on every pass, so a lazy sequence is enumerated
            // many times and must yield the same items each time.
            for (int i = 0; i < list.Count(); i++)
            {
                if (selectPredicate != null)
                {
                    // selectPredicate takes priority over outputPredicate and is applied even to
                    // null items, so it must handle nulls itself.
                    output += (list.Select(selectPredicate).ElementAt(i));
                }
                else if (list.ElementAt(i) != null)
                {
                    if (outputPredicate != null)
                    {
                        output += outputPredicate(list.ElementAt(i));
                    }
                    else
                    {
                        output += list.ElementAt(i).ToString();
                    }
                }
                else
                {
                    // Null items without a selectPredicate are written as the literal text "null".
                    output += "null";
                }

                // The word joiner goes only between the last two items; every earlier gap gets ",
                // ". With neither flag set, that gap also falls through to ", ".
                if (i == list.Count() - 2 && (useWordAnd | useWordOr))
                {
                    if (useWordAnd) 
                    { 
                        output += " and"; 

                        if(useWordOr)
                        {
                            output += "/or "; 
                        }
                        else
                        {
                            output += " ";
                        }
                    }
                    else if (useWordOr)
                    {
                        output += " or ";
                    }
                }
                else if (i < list.Count() - 1)
                {
                    output += ", ";
                }
            }
        }

        return output;
    }

    /// <summary>
    /// Runs the action on each item of a copy of the list, so the action may change the source.
    /// </summary>
    public static void ForEach<T>(this IEnumerable<T> list, Action<T> action)
    {
        foreach (T item in list.ToList())
        {
            action(item);
        }
    }

    /// <summary>
    /// Up to count distinct items of the list, in random order.
    /// </summary>
    public static IEnumerable<T> TakeRandom<T>(this IEnumerable<T> list, int count, Random random)
    {
        return list.OrderBy(item => random.Next()).Take(count).ToList();
    }

    /// <summary>
    /// The items' strings joined with the separator.
    /// </summary>
    public static string ToRecursiveString<T>(this IEnumerable<T> list, string separator = ", ")
    {
        return list == null ? "" : string.Join(separator, list.Select(item => item == null ? "null" : item.ToString()));
    }

    /// <summary>
    /// True when every one of the items is in the list.
    /// </summary>
    public static bool ContainsAll<T>(this IEnumerable<T> list, IEnumerable<T> items)
    {
        return items.All(item => list.Contains(item));
    }

    /// <summary>
    /// The index of the first item equal to the given one, or null when there is none.
    /// </summary>
    public static int? IndexOf<T>(this IEnumerable<T> list, T item)
    {
        int index = 0;
        foreach (T entry in list)
        {
            if (EqualityComparer<T>.Default.Equals(entry, item))
            {
                return index;
            }
            index++;
        }
        return null;
    }

    /// <summary>
    /// Puts newItem in the place of the first oldItem in the list.
    /// </summary>
    public static void Replace<T>(this List<T> list, T oldItem, T newItem)
    {
        int index = list.IndexOf(oldItem);
        if (index >= 0)
        {
            list[index] = newItem;
        }
    }
}
