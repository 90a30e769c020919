// Stand-in for the drawing and appearance types of the grid's maker (Infragistics.Win).
// Written from how the exporter and the grid stand-in call them.
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
	#region DrawUtility

	/// <summary>
	/// Hands out a Graphics object for measuring.
	/// </summary>
	public static class DrawUtility
	{
		private static readonly Bitmap cachedBitmap = new Bitmap(1, 1);

		/// <summary>
		/// Returns a Graphics of a cached bitmap; release it with <see cref="ReleaseCachedGraphics"/>.
		/// </summary>
		public static Graphics GetCachedGraphics(Control control)
		{
			return Graphics.FromImage(DrawUtility.cachedBitmap);
		}

		/// <summary>
		/// Releases a Graphics object from <see cref="GetCachedGraphics"/>.
		/// </summary>
		public static void ReleaseCachedGraphics(Graphics graphics)
		{
			graphics.Dispose();
		}
	}

	#endregion // DrawUtility

	#region UltraComponentDesigner

	/// <summary>
	/// Designer of the maker's components.
	/// </summary>
	public class UltraComponentDesigner : ComponentDesigner
	{
	}

	#endregion // UltraComponentDesigner

	#region Appearance

	/// <summary>
	/// The appearance properties, as flags.
	/// </summary>
	[Flags]
	public enum AppearancePropFlags
	{
		BackColor = 0x1,
		ForeColor = 0x2,
		BorderColor = 0x4,
		FontName = 0x8,
		BackColorDisabled = 0x10,
		ForeColorDisabled = 0x20,
		TextHAlign = 0x80000,
		TextVAlign = 0x100000,
		FontSize = 0x200000,
		FontBold = 0x400000,
		FontItalic = 0x800000,
		FontUnderline = 0x1000000,
		FontStrikeout = 0x2000000,
	}

	/// <summary>
	/// A value that is true, false or left to a default.
	/// </summary>
	public enum DefaultableBoolean
	{
		Default,
		True,
		False
	}

	/// <summary>
	/// Horizontal text alignment.
	/// </summary>
	public enum HAlign
	{
		Default,
		Left,
		Center,
		Right
	}

	/// <summary>
	/// Vertical text alignment.
	/// </summary>
	public enum VAlign
	{
		Default,
		Top,
		Middle,
		Bottom
	}

	/// <summary>
	/// The font properties of an appearance; a property is set when it is not its default.
	/// </summary>
	public class FontData
	{
		public string Name { get; set; }
		public float SizeInPoints { get; set; }
		public DefaultableBoolean Bold { get; set; }
		public DefaultableBoolean Italic { get; set; }
		public DefaultableBoolean Underline { get; set; }
		public DefaultableBoolean Strikeout { get; set; }
	}

	/// <summary>
	/// Resolved appearance properties; a property is set when it is not its default (empty colour, Default, null or 0).
	/// </summary>
	public class AppearanceData
	{
		public Color BackColor { get; set; }
		public Color ForeColor { get; set; }
		public Color BorderColor { get; set; }
		public Color BackColorDisabled { get; set; }
		public Color ForeColorDisabled { get; set; }
		public FontData FontData { get; } = new FontData();
		public HAlign TextHAlign { get; set; }
		public VAlign TextVAlign { get; set; }

		/// <summary>
		/// Returns true when any of the properties in <paramref name="flags"/> has been set.
		/// </summary>
		public bool HavePropertiesBeenSet(AppearancePropFlags flags)
		{
			foreach (AppearancePropFlags flag in Enum.GetValues(typeof(AppearancePropFlags)))
			{
				if ((flags & flag) != 0 && this.IsSet(flag))
				{
					return true;
				}
			}

			return false;
		}

		private bool IsSet(AppearancePropFlags flag)
		{
			switch (flag)
			{
				case AppearancePropFlags.BackColor: return !this.BackColor.IsEmpty;
				case AppearancePropFlags.ForeColor: return !this.ForeColor.IsEmpty;
				case AppearancePropFlags.BorderColor: return !this.BorderColor.IsEmpty;
				case AppearancePropFlags.BackColorDisabled: return !this.BackColorDisabled.IsEmpty;
				case AppearancePropFlags.ForeColorDisabled: return !this.ForeColorDisabled.IsEmpty;
				case AppearancePropFlags.FontName: return this.FontData.Name != null;
				case AppearancePropFlags.FontSize: return this.FontData.SizeInPoints != 0;
				case AppearancePropFlags.FontBold: return this.FontData.Bold != DefaultableBoolean.Default;
				case AppearancePropFlags.FontItalic: return this.FontData.Italic != DefaultableBoolean.Default;
				case AppearancePropFlags.FontUnderline: return this.FontData.Underline != DefaultableBoolean.Default;
				case AppearancePropFlags.FontStrikeout: return this.FontData.Strikeout != DefaultableBoolean.Default;
				case AppearancePropFlags.TextHAlign: return this.TextHAlign != HAlign.Default;
				default: return this.TextVAlign != VAlign.Default;
			}
		}

		/// <summary>
		/// Copies into <paramref name="target"/> each property in <paramref name="flags"/> that is set here and not yet there.
		/// </summary>
		internal void MergeInto(AppearanceData target, AppearancePropFlags flags)
		{
			foreach (AppearancePropFlags flag in Enum.GetValues(typeof(AppearancePropFlags)))
			{
				if ((flags & flag) == 0 || !this.IsSet(flag) || target.IsSet(flag))
				{
					continue;
				}

				switch (flag)
				{
					case AppearancePropFlags.BackColor: target.BackColor = this.BackColor; break;
					case AppearancePropFlags.ForeColor: target.ForeColor = this.ForeColor; break;
					case AppearancePropFlags.BorderColor: target.BorderColor = this.BorderColor; break;
					case AppearancePropFlags.BackColorDisabled: target.BackColorDisabled = this.BackColorDisabled; break;
					case AppearancePropFlags.ForeColorDisabled: target.ForeColorDisabled = this.ForeColorDisabled; break;
					case AppearancePropFlags.FontName: target.FontData.Name = this.FontData.Name; break;
					case AppearancePropFlags.FontSize: target.FontData.SizeInPoints = this.FontData.SizeInPoints; break;
					case AppearancePropFlags.FontBold: target.FontData.Bold = this.FontData.Bold; break;
					case AppearancePropFlags.FontItalic: target.FontData.Italic = this.FontData.Italic; break;
					case AppearancePropFlags.FontUnderline: target.FontData.Underline = this.FontData.Underline; break;
					case AppearancePropFlags.FontStrikeout: target.FontData.Strikeout = this.FontData.Strikeout; break;
					case AppearancePropFlags.TextHAlign: target.TextHAlign = this.TextHAlign; break;
					default: target.TextVAlign = this.TextVAlign; break;
				}
			}
		}
	}

	/// <summary>
	/// The appearance that a grid object carries; resolving merges it into an <see cref="AppearanceData"/>.
	/// </summary>
	public class Appearance : AppearanceData
	{
	}

	#endregion // Appearance
}
