// Stand-in for the grid-bag layout of the grid's maker (Infragistics.Win.Layout).
// Written from how the exporter and the grid stand-in call it: items with constraints, and the widths and heights
// of the logical columns and rows they cover.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Layout
{
	/// <summary>
	/// An item laid out by a <see cref="GridBagLayoutManager"/>.
	/// </summary>
	public interface ILayoutItem
	{
		/// <summary>
		/// The size the item would like to have.
		/// </summary>
		Size PreferredSize { get; }
	}

	/// <summary>
	/// Where an item anchors within its area.
	/// </summary>
	public enum AnchorType
	{
		Center
	}

	/// <summary>
	/// How an item fills its area.
	/// </summary>
	public enum FillType
	{
		Both
	}

	/// <summary>
	/// The place of an item in the logical grid.
	/// </summary>
	public interface IGridBagConstraint
	{
		int OriginX { get; }
		int OriginY { get; }
		int SpanX { get; }
		int SpanY { get; }
		float WeightX { get; }
		float WeightY { get; }
		AnchorType Anchor { get; }
		FillType Fill { get; }
		Padding Insets { get; }
	}

	/// <summary>
	/// A settable <see cref="IGridBagConstraint"/>.
	/// </summary>
	public class GridBagConstraint : IGridBagConstraint
	{
		/// <summary>
		/// Creates a constraint.
		/// </summary>
		public GridBagConstraint(int originX, int originY, int spanX, int spanY, float weightX, float weightY, AnchorType anchor, FillType fill, Padding insets)
		{
			this.OriginX = originX;
			this.OriginY = originY;
			this.SpanX = spanX;
			this.SpanY = spanY;
			this.WeightX = weightX;
			this.WeightY = weightY;
			this.Anchor = anchor;
			this.Fill = fill;
			this.Insets = insets;
		}

		public int OriginX { get; set; }
		public int OriginY { get; set; }
		public int SpanX { get; set; }
		public int SpanY { get; set; }
		public float WeightX { get; }
		public float WeightY { get; }
		public AnchorType Anchor { get; }
		public FillType Fill { get; }
		public Padding Insets { get; }
	}

	/// <summary>
	/// The items of a <see cref="GridBagLayoutManager"/> with their constraints, in the order they were added.
	/// </summary>
	public class LayoutItemsCollection : IEnumerable
	{
		private ArrayList items = new ArrayList();
		private Hashtable constraints = new Hashtable();

		/// <summary>
		/// Adds an item with its constraint.
		/// </summary>
		public void Add(ILayoutItem item, object constraint)
		{
			this.constraints.Add(item, constraint);
			this.items.Add(item);
		}

		/// <summary>
		/// The constraint of an item, or null.
		/// </summary>
		public object GetConstraint(ILayoutItem item)
		{
			return this.constraints[item];
		}

		public int Count
		{
			get
			{
				return this.items.Count;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return this.items.GetEnumerator();
		}
	}

	/// <summary>
	/// Lays items out in a logical grid of columns and rows.
	/// </summary>
	public class GridBagLayoutManager
	{
		private int[] columnWidths;
		private int[] rowHeights;

		public LayoutItemsCollection LayoutItems { get; } = new LayoutItemsCollection();

		/// <summary>
		/// The width of each logical column: at least the share of each covering item's preferred width, 0 where no item covers it.
		/// </summary>
		public int[] ColumnWidths
		{
			get
			{
				if (this.columnWidths == null)
				{
					this.columnWidths = this.CalculateSizes(true);
				}

				return this.columnWidths;
			}
		}

		/// <summary>
		/// The height of each logical row: at least the share of each covering item's preferred height, 0 where no item covers it.
		/// </summary>
		public int[] RowHeights
		{
			get
			{
				if (this.rowHeights == null)
				{
					this.rowHeights = this.CalculateSizes(false);
				}

				return this.rowHeights;
			}
		}

		/// <summary>
		/// Recomputes the sizes on the next read, after items or constraints changed.
		/// </summary>
		public void InvalidateLayout()
		{
			this.columnWidths = null;
			this.rowHeights = null;
		}

		private int[] CalculateSizes(bool horizontal)
		{
			int count = 0;

			foreach (ILayoutItem item in this.LayoutItems)
			{
				IGridBagConstraint constraint = (IGridBagConstraint)this.LayoutItems.GetConstraint(item);
				count = Math.Max(count, horizontal ? constraint.OriginX + constraint.SpanX : constraint.OriginY + constraint.SpanY);
			}

			int[] sizes = new int[count];

			foreach (ILayoutItem item in this.LayoutItems)
			{
				IGridBagConstraint constraint = (IGridBagConstraint)this.LayoutItems.GetConstraint(item);
				int origin = horizontal ? constraint.OriginX : constraint.OriginY;
				int span = horizontal ? constraint.SpanX : constraint.SpanY;
				int preferred = horizontal ? item.PreferredSize.Width : item.PreferredSize.Height;
				int share = Math.Max(1, (preferred + span - 1) / Math.Max(1, span));

				for (int i = origin; i < origin + span; i++)
				{
					sizes[i] = Math.Max(sizes[i], share);
				}
			}

			return sizes;
		}
	}
}
