using UnityEngine;

public static class HexColor
{
	/// <summary>
	/// Converts an integer (0-15) into a hexidecimal string.
	/// </summary>
	
	static string GetHex (int num)
	{
		// num must be within 0–15, or the indexer throws.
		string retVal = string.Empty+"0123456789ABCDEF"[num];
		return retVal;
	}
	/// <summary>
	/// This function converts hex chars to an integer.
	/// </summary>
	/// <param name="hexChar">
	/// A <see cref="System.Char"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Int32"/>
	/// </returns>
	static int HexToInt (char hexChar)
	{
		switch (hexChar) {
		case '0':
			return 0;
		case '1':
			return 1;
		case '2':
			return 2;
		case '3':
			return 3;
		case '4':
			return 4;
		case '5':
			return 5;
		case '6':
			return 6;
		case '7':
			return 7;
		case '8':
			return 8;
		case '9':
			return 9;
		case 'A':
		case 'a':
			return 10;
		case 'B':
		case 'b':
			return 11;
		case 'C':
		case 'c':
			return 12;
		case 'D':
		case 'd':
			return 13;
		case 'E':
		case 'e':
			return 14;
		case 'F':
		case 'f':
			return 15;
		default:
			// Any non-hex character yields -1, which silently corrupts the channel in HexToRGB
			// instead of throwing.
			return -1;
		}
	}


	/// <summary>
	/// This function converts a color with components that range from 0-1 to a HEX value.
	/// The Alpha is dropped. Should only be used for Debug.Log.
	/// </summary>
	/// <param name="color">
	/// A <see cref="UnityEngine.Color"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	public static string RGBToHex (Color color)
	{
		// Components outside 0–1 give values outside 0–255, and GetHex then throws.
		float r = color.r * 255.0f;
		float g = color.g * 255.0f;
		float b = color.b * 255.0f;

		string redHex = GetHex (Mathf.FloorToInt (r / 16.0f));
		// The high digit floors but the low digit rounds. For example, 0.5*255 = 127.5 gives high
		// 7 and low 128%16 = 0, so the result is "70" rather than "7F" or "80".
		string redHex2 = GetHex (Mathf.RoundToInt(r) % 16);

		string greenHex = GetHex (Mathf.FloorToInt (g / 16.0f));
		string greenHex2 = GetHex (Mathf.RoundToInt(g) % 16);

		string blueHex = GetHex (Mathf.FloorToInt (b / 16.0f));
		string blueHex2 = GetHex (Mathf.RoundToInt(b) % 16);

		return redHex + redHex2 + greenHex + greenHex2 + blueHex + blueHex2;
	}

	/// <summary>
	/// This function converts from a hex color to an RGB color. Alpha is set to 1.
	/// Length of string must be at least 6 characters
	/// </summary>
	public static Color HexToRGB (string color)
	{
		// The string must have at least 6 characters with no leading '#'. Shorter strings throw,
		// and null or empty returns white.
		if (!string.IsNullOrEmpty (color)) {
			float redHex = ((HexToInt (color [1]) + (HexToInt (color [0]) * 16.0f)) / 255.0f);
			float greenHex = ((HexToInt (color [3]) + (HexToInt (color [2]) * 16.0f)) / 255.0f);
			float blueHex = ((HexToInt (color [5]) + (HexToInt (color [4]) * 16.0f)) / 255.0f);
			Color newColor = new Color (){ r = redHex, g = greenHex, b = blueHex, a = 1.0f };
			return newColor;
		} else {
			return Color.white;
		}
	}
}
