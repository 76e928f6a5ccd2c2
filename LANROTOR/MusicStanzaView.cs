/*
 * A WinForms control that stacks the screen bitmaps of a MusicSliceCollection top to bottom, tints
 * the slice under the mouse and lets the user select slices by clicking. Assigning the collection
 * runs DisplayCollection, which builds a bounds rectangle and a position number for each slice and
 * resizes the control to fit. OnPaint, IndexFromPoint and the mouse handlers all read those arrays
 * with the same index as the collection. Fixed slices reset the position counter, and they can be
 * neither hovered nor selected. Slices sharing a position number form a group that Alt-hover tints
 * and Alt-click selects together, and every selecting click raises SelectedIndicesChanged.
 */
using System;
using System.Drawing;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.OleDb;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RENVATRA;
using LANROTOR;
using LANROTOR.Recordsets;

namespace LANROTOR
{
    /// <summary>
    /// Makes SelectedIndicesChanged the event the forms designer wires up when the control is
    /// double-clicked.
    /// </summary>
    [DefaultEvent("SelectedIndicesChanged")]
    public sealed class MusicStanzaView : System.Windows.Forms.UserControl
    {
        #region Private Members

        private System.ComponentModel.Container components;
        private MusicSliceCollection sliceCollection;
        /// <summary>
        /// Layout rectangle of each slice, index-parallel to sliceCollection; starts empty so
        /// IndexFromPoint returns -1 before any collection is assigned.
        /// </summary>
        private Rectangle[] boundsCollection = new Rectangle[0];
        /// <summary>
        /// Group number of each slice: 0 for a fixed slice, otherwise a count that restarts after
        /// each fixed slice.
        /// </summary>
        private int[] positionCollection = new int[0];
        /// <summary>
        /// Indices into sliceCollection that are selected; the same instance is handed out by
        /// SelectedIndices, so outside changes show on the next paint.
        /// </summary>
        private Collection<int> indicesSelected = new Collection<int>();

        /// <summary>
        /// Index of the hovered slice, or -1 when the mouse is over empty space, over a fixed slice
        /// or outside the control.
        /// </summary>
        private int iSliceOver = -1;
        /// <summary>
        /// Whether Alt alone was held at the last mouse move; switches the hover tint from one
        /// slice to its whole group.
        /// </summary>
        private bool altOver = false;
        private float zoom = 1f;

        private Brush brushOver;
        private Brush brushSelected;
        #endregion

        #region Constructors

        public MusicStanzaView()
		{
            // User painting with double buffering keeps the many Refresh calls made on mouse moves
            // from flickering.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            InitializeComponent();

            // Partly transparent brushes (alpha 100 and 60 of 255) so the bitmap stays visible
            // under the hover and selection tints.
            this.brushOver = new SolidBrush(Color.FromArgb(100, Color.GreenYellow));
            this.brushSelected = new SolidBrush(Color.FromArgb(60, Color.DodgerBlue));
		}

		#endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            // 
            // MusicStanzaView
            // 
            this.AllowDrop = true;
            this.BackColor = System.Drawing.Color.White;
            this.Name = "StanzaMusicEditor";
            this.Size = new System.Drawing.Size(192, 280);
        }
        #endregion

        #region Members

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        public event EventHandler SelectedIndicesChanged;
        protected void OnSelectedIndicesChanged(EventArgs e)
        {
            if (SelectedIndicesChanged != null) this.SelectedIndicesChanged(this, e);
        }

        #endregion

        #region Public members

        [Browsable(false), ReadOnly(true)]
        public MusicSliceCollection MusicSliceCollection
        {
            get { return this.sliceCollection; }
            // Null is ignored and keeps the current collection; a new collection clears hover and
            // selection because the old indices would point at other slices.
            set
            {
                if (value != null)
                {
                    this.sliceCollection = value;
                    this.iSliceOver = -1;
                    this.indicesSelected.Clear();
                    this.DisplayCollection(value);
                }
            }
        }

        /// <summary>
        /// Gets a value of the indices of the selected images. If the returned 
        /// collection has a count of zero, use the system default (first image).
        /// </summary>
        public Collection<int> SelectedIndices { get { return indicesSelected; } }

        #endregion

        #region Private members

        /// <summary>
        /// Example: three slices 40, 30 and 50 pixels high, the middle one fixed, get tops 6, 46
        /// and 76 and positions 1, 0 and 1. The control becomes as wide as the widest bitmap and
        /// 126 pixels high.
        /// </summary>
        private void DisplayCollection(MusicSliceCollection sliceCollection)
        {
            int length = sliceCollection.Count;
            boundsCollection = new Rectangle[length];
            positionCollection = new int[length];

            int xPadding = 6;
            int yPadding = 6;

            int position = 0;
            int maxWidth = 0;
            for (int i = 0; i < length; i++)
            {
                // Slices sit at x 6, each directly under the one before with no gap; only the
                // first gets the 6-pixel top margin.
                boundsCollection[i] = new Rectangle(xPadding, yPadding,
                        sliceCollection[i].screenBitmap.Width, sliceCollection[i].screenBitmap.Height);
                yPadding += boundsCollection[i].Height;

                if (boundsCollection[i].Width > maxWidth) maxWidth = boundsCollection[i].Width;

                position += 1;
                // The counter is bumped first, then zeroed on a fixed slice, so the slice after a
                // fixed one gets position 1 again.
                if (sliceCollection[i].isFixed) position = 0;
                positionCollection[i] = position;
            }

            this.Size = new Size(maxWidth, yPadding);

            // Refresh repaints at once rather than waiting for the next paint message.
            this.Refresh();
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            e.Graphics.FillRectangle(Brushes.White, e.ClipRectangle);
            if (sliceCollection != null)
            {
                for (int i = 0; i < sliceCollection.Count; i++)
                {
                    // e.Graphics is identical to the value of Control.CreateGraphics, which means the GraphicsUnit is ALWAYS Pixel.
                    e.Graphics.DrawImage(sliceCollection[i].screenBitmap, boundsCollection[i],
                            new Rectangle(0, 0, sliceCollection[i].screenBitmap.Width, sliceCollection[i].screenBitmap.Height), GraphicsUnit.Pixel);
                    if (altOver)
                    {
                        // Tints every slice whose group matches the hovered one; the hovered slice
                        // is never fixed, so fixed slices (group 0) are left untinted.
                        if (iSliceOver != -1 && positionCollection[iSliceOver] == positionCollection[i])
                        {
                            e.Graphics.FillRectangle(this.brushOver, boundsCollection[i]);
                        }
                    }
                    else
                    {
                        if (this.iSliceOver == i)
                        {
                            e.Graphics.FillRectangle(this.brushOver, boundsCollection[i]);
                        }
                    }


                    // Draw a second rectangle, so the user will know what was selected.
                    if (indicesSelected.Contains(i))
                    {
                        // Drawn after the hover tint, so a slice that is both hovered and selected
                        // shows the two tints blended.
                        e.Graphics.FillRectangle(this.brushSelected, boundsCollection[i]);
                    }
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            int index = IndexFromPoint(new Point(e.X, e.Y));
            // A fixed slice is treated as empty space, so it is never hovered.
            if (index != -1 && sliceCollection[index].isFixed) index = -1;
            // Exact comparison: Alt held together with another modifier does not count as Alt.
            bool alt = (ModifierKeys == Keys.Alt);

            // Repaints only when the hovered slice or the Alt state actually changed, not on every
            // mouse move.
            if (iSliceOver != index || altOver != alt)
            {
                iSliceOver = index;
                altOver = alt;
                Refresh();
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Ctrl-click toggles one slice; any other click replaces the selection with the clicked
        /// slice, and Alt-click adds its group. With positions 1, 0 and 1, Alt-clicking slice 0
        /// selects 0 and 2. The event fires on every click on a non-fixed slice, even when the
        /// selection is unchanged.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            int index = IndexFromPoint(new Point(e.X, e.Y));
            if (index != -1 && sliceCollection[index].isFixed) index = -1;
            if (index != -1)
            {
                if (ModifierKeys == Keys.Control)
                {
                    if (indicesSelected.Contains(index))
                    {
                        indicesSelected.Remove(index);
                    }
                    else
                    {
                        indicesSelected.Add(index);
                    }
                }
                else
                {
                    indicesSelected.Clear();
                    indicesSelected.Add(index);
                    if (ModifierKeys == Keys.Alt)
                    {
                        for (int i = 0; i < positionCollection.Length; i++)
                        {
                            // The clicked index was added above; Collection allows duplicates, so
                            // it is skipped here.
                            if (i == index) continue;
                            if (positionCollection[i] == positionCollection[index]) indicesSelected.Add(i);
                        }
                    }
                }

                this.OnSelectedIndicesChanged(EventArgs.Empty);

                this.Refresh();
            }
            base.OnMouseClick(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Clears the hover tint when the mouse leaves, since no further move arrives to clear
            // it.
            if (iSliceOver != -1)
            {
                iSliceOver = -1;
                Refresh();
            }

            base.OnMouseLeave(e);
        }

        protected override void OnDragOver(DragEventArgs e)
        {

            base.OnDragOver(e);
        }

        protected override void OnDragDrop(DragEventArgs e)
        {

            base.OnDragDrop(e);
        }

        /// <summary>
        /// Linear scan returning the first rectangle holding the point in client coordinates, or
        /// -1. The slices are stacked without overlap, so at most one matches.
        /// </summary>
        public int IndexFromPoint(Point p)
        {
            for (int i = 0; i < boundsCollection.Length; i++)
			{
                if (boundsCollection[i].Contains(p)) 
                    return i;
			}
            return -1;

        }
        #endregion
    }
}
