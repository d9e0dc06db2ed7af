/*
 * Forwards text to NativeShare.Share, passing the optional Android subject and title, which
 * default to empty strings.
 */
using UnityEngine;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9;

namespace Handelabra.Bot9.View
{
    public class SharingHelper
    {
        public static void ShareText(string text, string androidSubject = "", string androidTitle = "")
		{
            NativeShare.Share(text, null, string.Empty, androidSubject, androidTitle);

        }
    }
}
