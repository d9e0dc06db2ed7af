using CSharpVitamins;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Bot9.View
{
   public static class CustomURLHelper
   {
      private const string CustomScheme = "bot9";
      private const string LastCustomURLPlayerPrefsKey = "LastCustomURL";

      public const string ActionPushScreen = "screen";
      public const string ActionLaunch = "launch";
      public const string ActionJoin = "join";

      /// <summary>
      /// Whether or not this URL is for our scheme at all.
      /// </summary>
      public static bool IsCustomURL(string url)
      {
         // new Uri throws for relative or malformed strings, so callers must pass an absolute URL.
         var uri = new Uri(url);
         return uri.Scheme.ToLower() == CustomScheme;
      }

      /// <summary>
      /// Do some action and return whether or not the URL was valid at all.
      /// </summary>
      public static bool ActOnURL(string url)
      {
         bool valid = false;
         var uri = new Uri(url);
         if (uri.Scheme.ToLower() == CustomScheme)
         {
            if (uri.Host == ActionPushScreen)
            {
               valid = true;

               // screen
               PlayerPrefsX.SetString(LastCustomURLPlayerPrefsKey, url);

               var screenName = uri.LocalPath.Trim(new [] { '/' });
               MenuController.PushViewController(screenName);
            }
            else if (uri.Host == ActionLaunch)
            {
               valid = true;

               // launch
            }
            else if (uri.Host == ActionJoin)
            {
               valid = true;

               // The join URL is only saved here; the main menu reads it later through GetPath or
               // GetParametersForAction.
               PlayerPrefsX.SetString(LastCustomURLPlayerPrefsKey, url);

               // make sure to go to the main menu which handles joining
               if (MenuController.TopViewController != "MainMenu")
               {
                  MenuController.PopToRootViewController();
               }
            }
         }

         return valid;
      }

      /// <summary>
      /// Only checks whether the saved URL's host matches the action; it leaves the stored value in
      /// place.
      /// </summary>
      public static bool IsLastCustomURLAvailable(string action)
      {
         bool available = false;

         if (PlayerPrefsX.HasKey(LastCustomURLPlayerPrefsKey))
         {
            var url = PlayerPrefsX.GetString(LastCustomURLPlayerPrefsKey);
            var uri = new Uri(url);

            if (uri.Host == action)
            {
               available = true;
            }
         }

         return available;
      }

      public static string GetPath(string action, bool clearAfter = true)
      {
         string path = null;
         if (PlayerPrefsX.HasKey(LastCustomURLPlayerPrefsKey))
         {
            var url = PlayerPrefsX.GetString(LastCustomURLPlayerPrefsKey);
            var uri = new Uri(url);
            if (uri.Host == action)
            {
               path = uri.LocalPath.Trim(new [] { '/' });
            }
            // The key is cleared even when the action does not match, so a mismatched read
            // discards the saved URL.
            if (clearAfter)
            {
               PlayerPrefsX.DeleteKey(LastCustomURLPlayerPrefsKey);
            }
         }

         return path;
      }

      public static Dictionary<string, string> GetParametersForAction(string action, string path, bool clearAfter = true)
      {
         Dictionary<string, string> parameters = null;

         if (PlayerPrefsX.HasKey(LastCustomURLPlayerPrefsKey))
         {
            var url = PlayerPrefsX.GetString(LastCustomURLPlayerPrefsKey);
            var uri = new Uri(url);
            var uriPath = uri.LocalPath.Trim(new [] { '/' });
            // Both the host and the trimmed path must match before the query is decoded; otherwise
            // the result is null.
            if (uri.Host == action && uriPath == path)
            {
               parameters = DecodeQueryParameters(uri);
            }
            if (clearAfter)
            {
               PlayerPrefsX.DeleteKey(LastCustomURLPlayerPrefsKey);
            }
         }

         return parameters;
      }

      public static string GetJoinGameURL(string roomName, bool forSteam = false)
      {
         var shortRoomName = ShortGuid.Encode(roomName);
         var url = string.Format("{0}://{1}/{2}", CustomScheme, ActionJoin, shortRoomName);
         if (forSteam)
         {
         }
         return url;
      }

      private static Dictionary<string, string> DecodeQueryParameters(Uri uri)
      {
         if (uri == null) throw new ArgumentNullException("uri");

         if (uri.Query.Length == 0)
            return new Dictionary<string, string>();

         // For example, "?a=1&b=x=y;c" decodes to a=1, b="x=y" and c="" (the value becomes empty
         // when there is no '='). Empty segments are dropped, and a repeated key makes
         // ToDictionary throw.
         return uri.Query.TrimStart('?')
                       .Split(new[] { '&', ';' }, StringSplitOptions.RemoveEmptyEntries)
                       .Select(kvp => kvp.Split(new[] { '=' }, StringSplitOptions.RemoveEmptyEntries))
                       .ToDictionary(kvp => kvp[0],
                                     kvp => kvp.Length > 2 ? String.Join("=", kvp, 1, kvp.Length - 1)
                                            : kvp.Length > 1 ? kvp[1]
                                            : String.Empty);
      }
   }
}
