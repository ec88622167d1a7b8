/*
 * Turns plain-text files into PDFs. It reads page-size, font family, font size and font colour
 * choices from its ribbon controls and packs them into a TextToPdfOption for a TextConverter
 * actor. NewUpObjects creates the controls, InitializeComponent places them in one ribbon group,
 * and InstallEventHandlers wires colour changes. When options are read, a hovered font, size or
 * colour takes precedence over the selected one. Each grid row becomes a DestinationItem whose
 * destination is resolved against the main window's output folder.
 */
#region Using Directives

using System;
using System.Drawing;
using System.IO;

using MDDocument = MigraDoc.DocumentObjectModel.Document;
using MigraDoc.DocumentObjectModel;

using PdfSharp.Pdf;
using PdfSharp.Drawing;

using Color = System.Drawing.Color;

#endregion

namespace TeltaDex
{
	internal class TextToPdfPage : ActionPage<DestinationItem, TextToPdfOption>
	{
		#region Private Fields

		private Color hoverColor;
		private Color selectedColor;
		private String colorName;

		#endregion

		#region Private Members

		#region User Interface

		private Elegant.Ui.RibbonGroup FormatInfoGroup;
		private Elegant.Ui.ComboBox PageSize;
		private FontFamilyComboBox FontFamily;
		private FontSizeComboBox FontSize;
		private FontColorGallery FontColor;

		#endregion

		private System.Drawing.FontFamily TextFontFamily
		{
			get
			{
				var targetFont = default(System.Drawing.FontFamily);

				// A hovered font wins over the selection, so options read while the list is
				// hovered use the hovered family.
				if (FontFamily.HoveredItem != null)
				{
					targetFont = (System.Drawing.FontFamily) FontFamily.HoveredItem;

					return targetFont;
				}

				targetFont = (System.Drawing.FontFamily) FontFamily.SelectedItem;

				// With nothing selected, SupposedIndex picks an item unless it is -1; if that also
				// yields nothing, a new family is built from defaultFontFamily, which the
				// constructor sets to "Arial".
				if (targetFont == null && FontFamily.SupposedIndex != -1)
				{
					targetFont = (System.Drawing.FontFamily) FontFamily.Items[FontFamily.SupposedIndex];
				}

				System.Drawing.FontFamily selectedFontFamily = targetFont;

				if (targetFont == null)
				{
					selectedFontFamily = new System.Drawing.FontFamily(this.defaultFontFamily);
					targetFont = selectedFontFamily;
				}

				return selectedFontFamily;
			}
		}

		private float TextFontSize
		{
			get
			{
				float targetSize = 12;

				// Hovered size text wins over typed text; text that does not parse as a float,
				// such as "abc" or an empty box, falls back to 12.
				if (!float.TryParse((FontSize.HoveredItem != null ? FontSize.HoveredItem.ToString() : FontSize.Text),
				   out targetSize))
				{
					targetSize = 12;
				}

				return targetSize;
			}
		}

		private PageFormat Format
		{
			get
			{
				// The cast relies on SelectedItem being a PageFormat, which holds because the
				// combo's DataSource is the PageFormat enum values.
				return (PageFormat) PageSize.SelectedItem;
			}
			set
			{
				PageSize.SelectedItem = value;
			}
		}

		#endregion

		#region Protected Fields

		private string defaultFontFamily;

		#endregion

		#region Protected Members

		#region Properties

		public override FileFormat SourceFormat
		{
			get
			{
				return FileFormat.PlainText;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// The destination cell is joined to the output folder, so "a.pdf" becomes
		/// OutputFolder\a.pdf; Path.Combine returns the cell alone if it is a rooted path.
		/// </summary>
		protected override DestinationItem GetIthActionItem(SellanexGrid grid, int i)
		{
			var targetItem = new DestinationItem()
				{
					Source = (String) grid.Source.GetValueAt(i),
					Destination = System.IO.Path.Combine(Global.MainWindow.OutputFolder,
					   (String) grid.Destination.GetValueAt(i))
				};

			return targetItem;
		}

		#endregion

		#region Properties

		protected override TextToPdfOption PageOption
		{
			get
			{
				// The option is rebuilt from the controls on every read, and reading TextFontColor
				// also refreshes the cached colour fields.
				var result = new TextToPdfOption()
					{
						PageFormat = this.Format,
						FontName = this.TextFontFamily.Name,
						FontSize = new MigraDoc.DocumentObjectModel.Unit(this.TextFontSize),
						FontColor = this.TextFontColor
					};

				return result;
			}
		}

		#endregion

		#endregion

		#region Public Members

		#region Constructors

		public TextToPdfPage() : base(true)
		{
			// Initial values

			selectedColor = Color.Black;
			// Color.Empty marks "no hover", which makes TextFontColor fall back to selectedColor.
			hoverColor = Color.Empty;
			colorName = Color.Black.Name;
			this.defaultFontFamily = "Arial";

			// As an initial state, the destination grid can be entirely visible as the page does not contain a source
			// column.
			
			this.VisibleColumns.Add(Global.Grid.Destination);
		}

		#endregion

		#region Override Methods

		protected override void NewUpObjects()
		{
			base.NewUpObjects();

			#region User Interface

			this.FormatInfoGroup = new Elegant.Ui.RibbonGroup();

			this.PageSize = new Elegant.Ui.ComboBox();

			this.FontFamily = new FontFamilyComboBox();

			this.FontSize = new FontSizeComboBox();

			this.FontColor = new FontColorGallery();

			#endregion
		}

		protected override void InitializeComponent()
		{
			base.InitializeComponent();

			((System.ComponentModel.ISupportInitialize) this).BeginInit();
			((System.ComponentModel.ISupportInitialize) this.FormatInfoGroup).BeginInit();
			this.FormatInfoGroup.SuspendLayout();
			this.SuspendLayout();

			#region User Interface

			#region Format Info Group

			// FormatInfoGroup
			// 
			this.FormatInfoGroup.DialogLauncherButtonVisible = false;
			this.FormatInfoGroup.Id = "B24F9AA4-B601-4ee6-B8D8-23AA04DD1DA5";
			this.FormatInfoGroup.Location = new System.Drawing.Point(4, 3);
			this.FormatInfoGroup.Name = "FormatInfoGroup";
			this.FormatInfoGroup.Size = new System.Drawing.Size(216, 94);
			this.FormatInfoGroup.TabIndex = 0;
			this.FormatInfoGroup.Text = Properties.Resources.TextToPdfPage_FormatInfo;

			// PageSize
			// 
			this.PageSize.BackColor = System.Drawing.SystemColors.Window;
			this.PageSize.DrawMode = System.Windows.Forms.DrawMode.Normal;
			this.PageSize.DataSource = Enum.GetValues(typeof (PageFormat));
			this.PageSize.DroppedDown = false;
			this.PageSize.Editable = false;
			this.PageSize.FormattingEnabled = false;
			this.PageSize.Id = "CFC46844-5E77-49c5-9FAE-C535386CB97B";
			this.PageSize.InformativenessMinimumLevel = "Elegant.Ui.ComboBoxInformativenessLevel:ComboBoxWithLabel";
			this.PageSize.LabelText = Properties.Resources.TextToPdfPage_PageSize;
			this.PageSize.Location = new System.Drawing.Point(86, 0);
			this.PageSize.Name = "PageSize";
			this.PageSize.ScreenTip.Caption = Properties.Resources.TextToPdfPage_PageSize;
			this.PageSize.ScreenTip.Text = Properties.Resources.TextToPdfPage_PageSizeTip;
			this.PageSize.Size = new System.Drawing.Size(122, 23);
			this.PageSize.Sorted = false;
			this.PageSize.TabIndex = 6;
			this.PageSize.Text = "Letter";
			this.PageSize.TextEditorWidth = 153;

			this.FormatInfoGroup.SetVerticallyDistributed(this.PageSize, true);

			// FontFamily
			// 
			this.FontFamily.DisplayMember = "Name";
			this.FontFamily.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.FontFamily.DropDownHeight = 210;
			this.FontFamily.DropDownWidth = 300;
			this.FontFamily.DroppedDown = false;
			this.FontFamily.FormattingEnabled = false;
			this.FontFamily.Id = "2A369F4F-328D-4a04-B75F-1FF97A43072E";
			this.FontFamily.Location = new System.Drawing.Point(4, 26);
			this.FontFamily.Name = "FontFamily";
			this.FontFamily.ScreenTip.Caption = Properties.Resources.TextToPdfPage_Font;
			this.FontFamily.ScreenTip.Text = Properties.Resources.TextToPdfPage_FontFaceTip;
			this.FontFamily.Size = new System.Drawing.Size(169, 24);
			this.FontFamily.Sorted = false;
			this.FontFamily.TabIndex = 0;
			this.FontFamily.Text = "Arial";
			this.FontFamily.TextEditorWidth = 220;

			// FontSize
			// 
			this.FontSize.BackColor = System.Drawing.SystemColors.Window;
			this.FontSize.DrawMode = System.Windows.Forms.DrawMode.Normal;
			this.FontSize.DroppedDown = false;
			this.FontSize.FormattingEnabled = false;
			this.FontSize.Id = "182A7F49-DB0E-43f3-98E7-ED7CD038278E";
			this.FontSize.Location = new System.Drawing.Point(1, 0);
			this.FontSize.Name = "FontSize";
			this.FontSize.ScreenTip.Caption = Properties.Resources.TextToPdfPage_FontSize;
			this.FontSize.ScreenTip.Text = Properties.Resources.TextToPdfPage_FontSizeTip;
			this.FontSize.Size = new System.Drawing.Size(125, 23);
			this.FontSize.Sorted = false;
			this.FontSize.TabIndex = 2;
			this.FontSize.Text = "12";
			this.FontSize.TextEditorWidth = 220;

			// FontColor
			// 
			this.FontColor.Id = "B28D36D9-3AC6-4c9f-8B08-E629B9A9BC81";
			this.FontColor.Location = new System.Drawing.Point(48, 0);
			this.FontColor.Name = "FontColor";
			this.FontColor.ScreenTip.Caption = Properties.Resources.TextToPdfPage_FontColor;
			this.FontColor.ScreenTip.Text = Properties.Resources.TextToPdfPage_FontColorTip;
			this.FontColor.Text = Properties.Resources.TextToPdfPage_Color;
			this.FontColor.Size = new System.Drawing.Size(34, 24);
			this.FontColor.TabIndex = 5;

			#endregion

			// Controls
			// 
			this.Controls.Add(this.FormatInfoGroup);

			this.FormatInfoGroup.Controls.Add(this.PageSize);
			this.FormatInfoGroup.Controls.Add(this.FontFamily);
			this.FormatInfoGroup.Controls.Add(this.FontSize);
			this.FormatInfoGroup.Controls.Add(this.FontColor);

			#endregion

			((System.ComponentModel.ISupportInitialize) this.FormatInfoGroup).EndInit();
			this.FormatInfoGroup.ResumeLayout(false);
			this.FormatInfoGroup.PerformLayout();
			((System.ComponentModel.ISupportInitialize) this).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		protected override void InitializeActor()
		{
			Actor = new TextConverter();
		}

		protected override void InstallEventHandlers()
		{
			base.InstallEventHandlers();

			this.FontColor.SelectedColorChanged += delegate(object sender, PJLControls.ColorChangedEventArgs e)
			{
				this.UpdateFontColor();
			};
		}

		private void ChangeSelectedColor(Color color)
		{
			selectedColor = color;
			FontColor.SelectedColor = color;
		}

		private void UpdateFontColor()
		{
			this.hoverColor = this.FontColor.HoveredColor;

			// An empty selection leaves the previous selectedColor in place, so black or the last
			// real choice is kept.
			if (this.FontColor.SelectedColor != Color.Empty)
			{
				this.colorName = this.FontColor.SelectedColor.Name;
				this.ChangeSelectedColor(this.FontColor.SelectedColor);
			}
		}

		#endregion

		#region Properties

		private MigraDoc.DocumentObjectModel.Color TextFontColor
		{
			get
			{
				// Refreshing first makes hoverColor match the gallery's current hover state before
				// the choice below.
				this.UpdateFontColor();

				var selectedColor = this.hoverColor == Color.Empty ? this.selectedColor : this.hoverColor;

				this.colorName = selectedColor.Name;

				// Only the red, green and blue channels are passed on, so any alpha in the chosen
				// colour is dropped.
				return new MigraDoc.DocumentObjectModel.Color(selectedColor.R, selectedColor.G, selectedColor.B);
			}
		}

		#endregion

		#endregion
	}
}
