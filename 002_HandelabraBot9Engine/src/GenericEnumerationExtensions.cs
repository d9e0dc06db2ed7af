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
}
