/*
 * Gives a button a normal colour and derives its highlighted and pressed colours, which are
 * lighter and darker versions of it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
   public static class ButtonExtensions
   {
      public static void SetDynamicColors(this Button button, Color color, Color? disabledColor = null, float lerpFactor = 0.5f, float whiteBoundary = 0.97f)
      {
         var buttonColors = button.colors;
         buttonColors.normalColor = color;

         if (disabledColor.HasValue)
         {
            buttonColors.disabledColor = disabledColor.Value;
         }

         // if the color is very close to white, don't dynamically adjust it since that looks bad
         if (color.r >= whiteBoundary && color.g >= whiteBoundary && color.b >= whiteBoundary)
         {
         }
         else
         {
            // With lerpFactor 0.5, the colour (0.2,0.4,0.6) gives highlighted (0.6,0.7,0.8) and
            // pressed (0.1,0.2,0.3). Near-white colours keep their existing highlighted and
            // pressed values.
            buttonColors.highlightedColor = Color.Lerp(color, Color.white, lerpFactor);
            buttonColors.pressedColor = Color.Lerp(color, Color.black, lerpFactor);
         }

         button.colors = buttonColors;
      }
   }
}
