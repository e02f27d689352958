/*
 * Holds the background and primary colours and writes them into shared materials, so every object
 * using those materials recolours together. SetColors applies colours immediately. ChangeColors
 * tweens both colours through SetColors under the shared tween target "ColorChange", so starting a
 * new change kills the running one. Start builds the palette list used by the index-based and
 * random palette changes, and applies the inspector colours.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Pendulum.Utils
{
	public class ColorManager : MonoBehaviour
	{
		public Color backgroundColor;
		public Color[] backgroundColors;
		public Color primaryColor;

		public Material backgroundColorMaterial;
		public Material primaryColorSpriteMaterial;
		public Material primaryColorAlphaSpriteMaterial;
		public Material lineMaterial;
		public Material particleMaterial;
		public Material trailMaterial;

		/// <summary>
		/// Pairs of background and primary colours, built in Start, so the index-based and random
		/// palette methods need Start to have run first.
		/// </summary>
		List<Color[]> colorPalettes;

		void Start()
		{
			// Palette 0 is the inspector pair, followed by each backgroundColors entry paired with
			// the primary colour. Three extra backgrounds give four palettes.
			colorPalettes = new List<Color[]>();
			colorPalettes.Add(new Color[]{ backgroundColor, primaryColor });
			for(int i = 0; i < backgroundColors.Length; i++)
			{
				colorPalettes.Add(new Color[]{ backgroundColors[i], primaryColor });
			}
			
			SetColors(backgroundColor, primaryColor);
		}

		/// <summary>
		/// Runs in the editor when inspector values change, so the materials preview the edited
		/// colours. It needs all materials assigned.
		/// </summary>
		void OnValidate()
		{
			SetColors(backgroundColor, primaryColor);
		}

		/// <summary>
		/// Appends a swapped copy of each palette that existed when the loop started. i is fixed at
		/// the start count, so new entries are not swapped again: 4 palettes become 8.
		/// </summary>
		void AddReverses()
		{
	        for (int i = colorPalettes.Count, j = 0; j < i; j++)
	        {
	            colorPalettes.Add(new Color[]{colorPalettes[j][1], colorPalettes[j][0]});
	        }
		}

		/* Swaps colors without transition.
		 */
		public void SetColors(Color newBackgroundColor, Color newPrimaryColor)
		{
			backgroundColor = newBackgroundColor;
			primaryColor = newPrimaryColor;

			backgroundColorMaterial.color = backgroundColor;
			primaryColorSpriteMaterial.color = primaryColor;
			lineMaterial.color = primaryColor;

			// The alpha sprite and trail materials get the primary colour at alpha 0.1. The
			// particle material gets the full colour.
			Color primaryColorWithAlpha = primaryColor;
			primaryColorWithAlpha.a = 0.1f;
			primaryColorAlphaSpriteMaterial.color = primaryColorWithAlpha;
			particleMaterial.color = primaryColor;
			trailMaterial.color = primaryColorWithAlpha;
		}

		public void SetBackgroundColor(Color newBackgroundColor)
		{
			SetColors(newBackgroundColor, primaryColor);
		}

		public Color GetBackgroundColor()
		{
			return backgroundColor;
		}

		public void SetPrimaryColor(Color newPrimaryColor)
		{
			SetColors(backgroundColor, newPrimaryColor);
		}

		public Color GetPrimaryColor()
		{
			return primaryColor;
		}
		
		public void FadeInPrimaryColor(float duration = 0.5f)
		{
			Color newPrimaryColor = primaryColor;
			newPrimaryColor.a = 1f;
			ChangeColors(backgroundColor, newPrimaryColor, duration);
		}

		public void FadeOutPrimaryColor(float duration = 0.25f)
		{
			Color newPrimaryColor = primaryColor;
			newPrimaryColor.a = 0f;
			ChangeColors(backgroundColor, newPrimaryColor, duration);
		}

		public void ChangeColors(Color newBackgroundColor, Color newPrimaryColor, float duration = 0.5f)
		{
			// If both targets already match, it returns without killing a running tween.
			if(newBackgroundColor == GetBackgroundColor() && newPrimaryColor == GetPrimaryColor())
				return;

			// Passing false stops running colour tweens where they are instead of jumping them to
			// their end values.
			DOTween.Kill("ColorChange", false);
			
			// Each tween step goes through SetColors, so the materials update every frame of the
			// tween.
			DOTween.To(() => GetBackgroundColor(), (setColor) => SetBackgroundColor(setColor), newBackgroundColor, duration ).SetTarget("ColorChange");
			DOTween.To(() => GetPrimaryColor(), (setColor) => SetPrimaryColor(setColor), newPrimaryColor, duration ).SetTarget("ColorChange");
		}

		public void ChangeColors(int colorPaletteIndex, float duration = 0.5f)
		{
			// The modulo wraps the index: 6 with 4 palettes selects palette 2.
			ChangeColors(colorPalettes[colorPaletteIndex%colorPalettes.Count][0], colorPalettes[colorPaletteIndex%colorPalettes.Count][1], duration);
		}

		public void ChangeToRandomPalette(float duration = 0.5f)
		{
			// Only the background is compared, and the roll repeats until it differs from the
			// current one. Range excludes its upper bound, so every index is valid.
			int rand = UnityEngine.Random.Range(0, colorPalettes.Count);
			if(colorPalettes.Count > 1 && colorPalettes[rand][0] == backgroundColor) // To make sure We don't use the same palette.
				ChangeToRandomPalette(duration);
			else
				ChangeColors( rand, duration );
		}

		public void ChangeToRandomColors(float duration = 0.5f)
		{
		    // One random hue is used for both colours, each with fixed saturation and value, so
		    // the pair always shares a hue.
		    float randomHue = UnityEngine.Random.Range(0.0f, 1.0f);
		    Color randomColorBackgroundColor = Color.HSVToRGB(randomHue, 0.25882354f, 0.85490197f);
		    Color randomColorPrimaryColor = Color.HSVToRGB(randomHue, 0.2509804f, 0.3764706f);
		    ChangeColors(randomColorBackgroundColor, randomColorPrimaryColor, duration);
		}

		/// <summary>
		/// Gives uppercase RRGGBB without alpha: Color32(255,128,0) becomes "FF8000".
		/// </summary>
		string ColorToHex(Color32 color)
		{
			return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
		}

		/// <summary>
		/// Reads the first six characters as hex pairs with no leading '#'. "FF8000" gives 255, 128
		/// and 0, and the alpha argument replaces 255.
		/// </summary>
		Color HexToColor(string hex, float alpha = 1.0f)
		{
			byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
			byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
			byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
			var color = (Color)new Color32(r,g,b, 255);
			color.a = alpha;
			return color;
		}
	}
}
