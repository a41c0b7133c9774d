/*
 * Builds a small always-on-top notice window: a form filled by a gradient-painted panel that holds
 * a bold caption label, a body text label and a button that closes the form. InitializeComponent
 * creates the four controls and sets them and the form up while layout is suspended, then wires
 * the button's Click to Close. The public properties read and write the two labels' text and the
 * panel's two gradient colors, with two property names for each value. Every change to a panel
 * color invalidates the panel, so OnPaint repaints it with the new value. Most property work goes
 * through small static helpers that cast an object argument to the control type they expect.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace App.MessageBoxes
{
	internal partial class MessageBoxForm : Form
	{
		/// <summary>
		/// Disposed in Dispose only when it is non-null.
		/// </summary>
		private Container components;
		private GradientPanel panel1;
		private Button button1;
		private Label label1;
		private Label label2;

		/// <summary>
		/// Snag_Caption and MessageBoxCaption both read and write label1.Text, so a value set
		/// through one is returned by the other.
		/// </summary>
		public string Snag_Caption { [MethodImpl(MethodImplOptions.NoInlining)] get { return (string)GetText(label1); } [MethodImpl(MethodImplOptions.NoInlining)] set { SetText(label1, value); } }

		public string MessageBoxCaption { [MethodImpl(MethodImplOptions.NoInlining)] get { return (string)GetText(label1); } [MethodImpl(MethodImplOptions.NoInlining)] set { SetText(label1, value); } }

		public string Snag_Text { [MethodImpl(MethodImplOptions.NoInlining)] get { return (string)GetText(label2); } [MethodImpl(MethodImplOptions.NoInlining)] set { SetText(label2, value); } }

		/// <summary>
		/// The setter writes label2.Text directly rather than through SetText, with the same result
		/// as Snag_Text's setter.
		/// </summary>
		public string MessageBoxText { [MethodImpl(MethodImplOptions.NoInlining)] get { return (string)GetText(label2); } [MethodImpl(MethodImplOptions.NoInlining)] set { label2.Text = value; } }

		/// <summary>
		/// The four gradient properties map onto panel1's two colors: Gradient_Begin and
		/// MessageBoxGradientBegin share beginColor, and the two End properties share endColor.
		/// </summary>
		public Color Gradient_Begin { [MethodImpl(MethodImplOptions.NoInlining)] get { return GetGradientBegin(panel1); } [MethodImpl(MethodImplOptions.NoInlining)] set { SetGradientBegin(panel1, value); } }

		public Color MessageBoxGradientBegin { [MethodImpl(MethodImplOptions.NoInlining)] get { return GetGradientBegin(panel1); } [MethodImpl(MethodImplOptions.NoInlining)] set { panel1.SetBeginColor(value); } }

		public Color MessageBoxGradientEnd { [MethodImpl(MethodImplOptions.NoInlining)] get { return panel1.GetEndColor(); } [MethodImpl(MethodImplOptions.NoInlining)] set { SetGradientEnd(panel1, value); } }

		public Color Gradient_End { [MethodImpl(MethodImplOptions.NoInlining)] get { return panel1.GetEndColor(); } [MethodImpl(MethodImplOptions.NoInlining)] set { panel1.SetEndColor(value); } }

		/// <summary>
		/// Disposes the components container only on an explicit dispose, then lets the base Form
		/// release the controls and window handle.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				DisposeContainer(components);
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout is suspended on the panel and the form before any size, anchor or dock is set, so
		/// no intermediate layout passes run. ResumeLayout(false) then re-enables layout without
		/// forcing an immediate pass. Anchors let label2 grow in both directions, stretch label1
		/// across the width and keep button1 at the right edge.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			panel1 = new GradientPanel();
			label2 = new Label();
			label1 = new Label();
			button1 = new Button();
			SuspendControlLayout(panel1);
			this.SuspendLayout();

			panel1.SetBeginColor(WhiteColor());
			AddControl(GetControls(panel1), label2);
			AddControl(GetControls(panel1), label1);
			AddControl(GetControls(panel1), button1);
			SetPanelDrawInnerFrame(panel1, false);
			SetPanelUseDiagonal(panel1, true);
			SetDock(panel1, DockStyle.Fill);
			panel1.SetEndColor(Color.FromArgb(157, 211, 252));
			SetPanelHorizontal(panel1, true);
			SetPanelFlatFill(panel1, true);
			SetLocation(panel1, new Point(0, 0));
			SetName(panel1, ResourceStrings.ResourceLookup.fAX2xRlfe(14042));
			SetPanelUseSigmaBell(panel1, false);
			SetSize(panel1, new Size(282, 154));
			SetTabIndex(panel1, 0);

			SetAnchor(label2, AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			SetBackColor(label2, TransparentColor());
			SetLocation(label2, new Point(8, 32));
			SetName(label2, ResourceStrings.ResourceLookup.fAX2xRlfe(14058));
			SetSize(label2, new Size(268, 88));
			label2.TabIndex = 2;
			SetText(label2, ResourceStrings.ResourceLookup.fAX2xRlfe(14074));

			SetAnchor(label1, AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			label1.BackColor = Color.Transparent;
			label1.Font = new Font((string)GetResourceString(14240), 8.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
			SetLocation(label1, new Point(0, 8));
			SetName(label1, GetResourceString(14284));
			label1.Size = new Size(280, 16);
			label1.TabIndex = 1;
			SetText(label1, GetResourceString(14300));
			SetTextAlign(label1, ContentAlignment.TopCenter);

			SetAnchor(button1, AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right);
			button1.BackColor = ControlColor();
			SetLocation(button1, new Point(200, 127));
			SetName(button1, GetResourceString(14346));
			SetSize(button1, new Size(75, 20));
			SetTabIndex(button1, 0);
			button1.Text = (string)GetResourceString(14364);
			button1.UseVisualStyleBackColor = false;
			button1.Click += new EventHandler(button1_Click);

			AutoScaleBaseSize = new Size(5, 13);
			SetClientSize(this, new Size(282, 154));
			AddControl(GetFormControls(this), panel1);
			SetBorderStyle(this, FormBorderStyle.FixedToolWindow);
			this.Name = (string)GetResourceString(14372);
			ShowIcon = false;
			StartPosition = FormStartPosition.CenterScreen;
			SetTopMost(this, true);
			panel1.ResumeLayout(false);
			ResumeControlLayout(this, false);
		}

		/// <summary>
		/// Closes the form, which is the only way the shown code dismisses the window.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void button1_Click(object sender, EventArgs e)
		{
			CloseForm(this);
		}

		#region Nested type: GradientPanel

		internal partial class GradientPanel : Panel
		{
			/// <summary>
			/// Colors at the gradient's start and end; OnPaint may swap them (see flatFill).
			/// </summary>
			private Color beginColor;
			private Color endColor;
			/// <summary>
			/// True selects a left-to-right gradient, false a top-to-bottom one, unless
			/// drawInnerFrame replaces the mode.
			/// </summary>
			private bool horizontal;
			/// <summary>
			/// When false, OnPaint swaps the begin and end colors before building the brush.
			/// </summary>
			private bool flatFill;
			/// <summary>
			/// When true, OnPaint uses a diagonal gradient mode in place of the horizontal or
			/// vertical one.
			/// </summary>
			private bool drawInnerFrame;
			/// <summary>
			/// Only read when drawInnerFrame is true: true gives ForwardDiagonal, false gives
			/// BackwardDiagonal.
			/// </summary>
			private bool useDiagonal;
			/// <summary>
			/// When true, OnPaint reshapes the brush into a bell curve before filling.
			/// </summary>
			private bool useSigmaBell;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Color GetBeginColor() => beginColor;

			/// <summary>
			/// Each setter stores the value and invalidates the panel. There is no equality check,
			/// so setting the same value still triggers a repaint.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetBeginColor(Color e)
			{
				beginColor = e;
				InvalidateControl(this);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool GetUseSigmaBell() => useSigmaBell;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetUseSigmaBell(bool e)
			{
				useSigmaBell = e;
				this.Invalidate();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool GetHorizontal() => horizontal;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetHorizontal(bool e)
			{
				horizontal = e;
				InvalidateControl(this);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool GetDrawInnerFrame() => drawInnerFrame;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetDrawInnerFrame(bool e)
			{
				drawInnerFrame = e;
				InvalidateControl(this);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool GetUseDiagonal() => useDiagonal;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetUseDiagonal(bool e)
			{
				useDiagonal = e;
				this.Invalidate();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool GetFlatFill() => flatFill;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetFlatFill(bool e)
			{
				flatFill = e;
				InvalidateControl(this);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Color GetEndColor() => endColor;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetEndColor(Color e)
			{
				endColor = e;
				InvalidateControl(this);
			}

			/// <summary>
			/// ResizeRedraw repaints the whole gradient on every resize instead of only the newly
			/// exposed strip. DoubleBuffer with AllPaintingInWmPaint paints off-screen in one pass.
			/// UserPaint routes drawing through OnPaint. The defaults run from the active caption
			/// color to the control color, horizontally.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public GradientPanel()
			{
				jEKhE3r6ApsarbEgCA5(this);
				SetControlStyle(this, ControlStyles.ResizeRedraw, true);
				SetStyle(ControlStyles.DoubleBuffer, true);
				SetStyle(ControlStyles.AllPaintingInWmPaint, true);
				SetControlStyle(this, ControlStyles.UserPaint, true);
				SetControlStyle(this, ControlStyles.ContainerControl, true);
				beginColor = SystemColors.ActiveCaption;
				endColor = DefaultBackColor();
				horizontal = true;
				flatFill = true;
				drawInnerFrame = false;
				useSigmaBell = false;
				useDiagonal = true;
			}

			/// <summary>
			/// With the values InitializeComponent sets (horizontal, flatFill and useDiagonal true;
			/// drawInnerFrame and useSigmaBell false), the mode stays Horizontal and no swap
			/// happens. The 282x154 panel is then filled from white at the left to RGB(157,211,252)
			/// at the right.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			protected override void OnPaint(PaintEventArgs e)
			{
				LinearGradientMode linearGradientMode;
				Color color = beginColor;
				Color color2 = endColor;
				if (!horizontal)
				{
					linearGradientMode = LinearGradientMode.Vertical;
				}
				else
				{
					linearGradientMode = LinearGradientMode.Horizontal;
				}
				if (!flatFill)
				{
					color = endColor;
					color2 = beginColor;
				}
				if (drawInnerFrame)
				{
					if (!useDiagonal)
					{
						linearGradientMode = LinearGradientMode.BackwardDiagonal;
					}
					else
					{
						linearGradientMode = LinearGradientMode.ForwardDiagonal;
					}
				}
				// Returns before a brush is built, because a gradient brush cannot be made from a
				// zero-width or zero-height rectangle, as happens when the form is minimized.
				if (GetWidth(this) <= 0)
				{
					return;
				}
				if (GetHeight(this) <= 0)
				{
					return;
				}
				Rectangle rectangle = new Rectangle(0, 0, this.Width, GetHeight(this));
				// The brush is disposed as soon as the fill completes, so each paint creates and
				// releases its own.
				using (LinearGradientBrush brush = new LinearGradientBrush(rectangle, color, color2, linearGradientMode))
				{
					if (useSigmaBell)
					{
						// Focus 0.7 puts the peak of the bell at 70% of the way along the
						// gradient, so the end color is strongest there and falls back toward the
						// begin color at both edges.
						ApplySigmaBell(brush, 0.7f);
					}
					FillRect(GetGraphics(e), brush, rectangle);
				}
			}

			/// <summary>
			/// These static helpers cast their object argument. Passing a value of another type
			/// throws InvalidCastException.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void InvalidateControl(object e)
			{
				((Control)e).Invalidate();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetControlStyle(object e, ControlStyles o, bool value)
			{
				((GradientPanel)e).SetStyle(o, value);
			}

			/// <summary>
			/// Declared with new, so inside GradientPanel this method hides
			/// Control.DefaultBackColor and returns the system control color.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static new Color DefaultBackColor()
			{
				return SystemColors.Control;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int GetWidth(object e)
			{
				return ((Control)e).Width;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int GetHeight(object e)
			{
				return ((Control)e).Height;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetGraphics(object e)
			{
				return ((PaintEventArgs)e).Graphics;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void FillRect(object e, object o, Rectangle rect)
			{
				((Graphics)e).FillRectangle((Brush)o, rect);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void ApplySigmaBell(object e, float o)
			{
				((LinearGradientBrush)e).SetSigmaBellShape(o);
			}
		}

		#endregion

		/// <summary>
		/// Each form-level helper casts its first argument to Control, Label, Form, GradientPanel
		/// or a collection type as needed, and throws InvalidCastException on a mismatch.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetText(object e)
		{
			return ((Control)e).Text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetText(object e, object o)
		{
			((Control)e).Text = (string)o;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color GetGradientBegin(object e)
		{
			return ((GradientPanel)e).GetBeginColor();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetGradientBegin(object e, Color o)
		{
			((GradientPanel)e).SetBeginColor(o);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetGradientEnd(object e, Color o)
		{
			((GradientPanel)e).SetEndColor(o);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DisposeContainer(object e)
		{
			((Container)e).Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SuspendControlLayout(object e)
		{
			((Control)e).SuspendLayout();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color WhiteColor()
		{
			return Color.White;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetControls(object e)
		{
			return ((Control)e).Controls;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddControl(object e, object o)
		{
			((Control.ControlCollection)e).Add((Control)o);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetPanelDrawInnerFrame(object e, bool o)
		{
			((GradientPanel)e).SetDrawInnerFrame(o);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetPanelUseDiagonal(object e, bool o)
		{
			((GradientPanel)e).SetUseDiagonal(o);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetDock(object e, DockStyle o)
		{
			((Control)e).Dock = o;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetPanelHorizontal(object e, bool o)
		{
			((GradientPanel)e).SetHorizontal(o);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetPanelFlatFill(object e, bool o)
		{
			((GradientPanel)e).SetFlatFill(o);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetLocation(object e, Point o)
		{
			((Control)e).Location = o;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetName(object e, object o)
		{
			((Control)e).Name = (string)o;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetPanelUseSigmaBell(object e, bool o)
		{
			((GradientPanel)e).SetUseSigmaBell(o);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSize(object e, Size o)
		{
			((Control)e).Size = o;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetTabIndex(object e, int o)
		{
			((Control)e).TabIndex = o;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetAnchor(object e, AnchorStyles o)
		{
			((Control)e).Anchor = o;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color TransparentColor()
		{
			return Color.Transparent;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetBackColor(object e, Color o)
		{
			((Control)e).BackColor = o;
		}

		/// <summary>
		/// Forwards the integer key to ResourceStrings.ResourceLookup and returns its result as
		/// object, so callers cast it to string where needed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetResourceString(int e)
		{
			return ResourceStrings.ResourceLookup.fAX2xRlfe(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetTextAlign(object e, ContentAlignment o)
		{
			((Label)e).TextAlign = o;
		}

		/// <summary>
		/// Used as button1's back color. It only takes effect because UseVisualStyleBackColor is
		/// set to false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color ControlColor()
		{
			return SystemColors.Control;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetClientSize(object e, Size o)
		{
			((Form)e).ClientSize = o;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetFormControls(object e)
		{
			return ((Control)e).Controls;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetBorderStyle(object e, FormBorderStyle o)
		{
			((Form)e).FormBorderStyle = o;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetTopMost(object e, bool o)
		{
			((Form)e).TopMost = o;
		}

		/// <summary>
		/// With false, layout is re-enabled but no layout pass is forced at this point.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ResumeControlLayout(object e, bool o)
		{
			((Control)e).ResumeLayout(o);
		}

		/// <summary>
		/// Shared by button1_Click; closing a form shown modelessly also disposes it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CloseForm(object e)
		{
			((Form)e).Close();
		}
	}
}
