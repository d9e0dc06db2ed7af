/*
 * Treats the Escape and Menu keys as back and menu buttons, true only on the frame of key release.
 */
using UnityEngine;

namespace Handelabra.Bot9.View
{
   public class AndroidHelper
   {
      public static bool WasBackButtonHandledInUpdate = false;

      public static bool IsBackButtonPressed()
      {
         return Input.GetKeyUp(KeyCode.Escape);
      }

      public static bool IsMenuButtonPressed()
      {
         return Input.GetKeyUp(KeyCode.Menu);
      }
   }
}
