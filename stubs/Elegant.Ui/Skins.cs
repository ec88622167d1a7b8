// Stand-in for Elegant.Ui (a commercial WinForms ribbon library): control images, glyphs, button
// skins and the skin registry, plus the colours of the one embedded theme.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Forms = System.Windows.Forms;

namespace Elegant.Ui
{
    public enum ControlState
    {
        Normal
    }

    public enum EmbeddedTheme
    {
        Office2010Blue
    }

    public enum ButtonState
    {
        Normal,
        Hovered,
        Pressed,
        Disabled,
        Focused,
        Default,
        NormalAndDefaulted,
        HoveredAndDefaulted,
        HoveredAndPressed,
        PressedAndDefaulted,
        Checked,
        CheckedDefault,
        CheckedPressed,
        CheckedDisabled,
        Unchecked,
        UncheckedDefault,
        UncheckedPressed,
        UncheckedDisabled
    }

    /// <summary>
    /// An image for one control state ("Normal", "Default", ...).
    /// </summary>
    public class ControlImage
    {
        public ControlImage(string state, Image image)
        {
            State = state;
            Image = image;
        }

        public string State { get; private set; }

        public Image Image { get; private set; }
    }

    public class ControlImageCollection : List<ControlImage>
    {
        public void AddRange(params ControlImage[] images)
        {
            base.AddRange(images);
        }
    }

    /// <summary>
    /// The small or large image set of a control.
    /// </summary>
    public class ControlImages
    {
        private readonly Forms.Control _owner;

        internal ControlImages(Forms.Control owner)
        {
            _owner = owner;
            Images = new ControlImageCollection();
        }

        public ControlImageCollection Images { get; private set; }

        internal Image Current
        {
            get
            {
                ControlImage image = Images.Find(i => i.State == "Normal") ?? (Images.Count > 0 ? Images[0] : null);
                return image == null ? null : image.Image;
            }
        }

        public void SetImage(ControlState state, Image image)
        {
            Images.RemoveAll(i => i.State == state.ToString());
            Images.Add(new ControlImage(state.ToString(), image));
            _owner.Invalidate();
        }
    }

    public class Glyph
    {
        public virtual void Render(Forms.Control control, Graphics graphics, Rectangle bounds)
        {
        }
    }

    /// <summary>
    /// A glyph that stretches its texture over the bounds.
    /// </summary>
    public class TextureGlyph : Glyph
    {
        public Image Texture { get; set; }

        public override void Render(Forms.Control control, Graphics graphics, Rectangle bounds)
        {
            if (Texture != null)
            {
                graphics.DrawImage(Texture, bounds);
            }
        }
    }

    public class ButtonPaintInformation
    {
        public string BackgroundGlyphName { get; set; }
    }

    /// <summary>
    /// Which glyph a button paints as its background in each state.
    /// </summary>
    public class ButtonSkin
    {
        private readonly Dictionary<ButtonState, ButtonPaintInformation> _states = new Dictionary<ButtonState, ButtonPaintInformation>();

        public ButtonPaintInformation GetPaintInformation(ButtonState state)
        {
            ButtonPaintInformation info;
            if (!_states.TryGetValue(state, out info))
            {
                _states[state] = info = new ButtonPaintInformation();
            }
            return info;
        }

        internal Glyph FindGlyph(IEnumerable<ButtonState> states)
        {
            foreach (ButtonState state in states)
            {
                ButtonPaintInformation info;
                Glyph glyph;
                if (_states.TryGetValue(state, out info) && info.BackgroundGlyphName != null
                    && SkinManager.TryGetGlyph(info.BackgroundGlyphName, out glyph))
                {
                    return glyph;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// A texture glyph of one colour, filling the bounds.
    /// </summary>
    internal sealed class FillGlyph : TextureGlyph
    {
        public Color Color { get; set; }

        public override void Render(Forms.Control control, Graphics graphics, Rectangle bounds)
        {
            using (var brush = new SolidBrush(Color))
                graphics.FillRectangle(brush, bounds);
        }
    }

    /// <summary>
    /// Registry of skin products, named glyphs and named skins. A button takes the skin registered
    /// under its ContextId.
    /// </summary>
    public static class SkinManager
    {
        private static readonly HashSet<string> Products = new HashSet<string>();
        // The theme's own glyphs: the popup menu background, which panels paint behind their children.
        private static readonly Dictionary<string, Glyph> Glyphs = new Dictionary<string, Glyph>
        {
            { "PopupMenu.Normal.Background", new FillGlyph { Color = Theme.PageBack } }
        };
        private static readonly Dictionary<string, object> Skins = new Dictionary<string, object>();

        public static EmbeddedTheme DefaultTheme { get; set; }

        public static bool ContainsProduct(string product)
        {
            return Products.Contains(product);
        }

        public static void AddProduct(string product)
        {
            Products.Add(product);
        }

        public static Glyph AddNewGlyph(string product, Type glyphType, string name)
        {
            RequireProduct(product);
            var glyph = (Glyph)Activator.CreateInstance(glyphType);
            Glyphs[name] = glyph;
            return glyph;
        }

        public static object AddNewSkin(string product, Type skinType, string name)
        {
            RequireProduct(product);
            object skin = Activator.CreateInstance(skinType);
            Skins[name] = skin;
            return skin;
        }

        public static bool TryGetGlyph(string name, out Glyph glyph)
        {
            return Glyphs.TryGetValue(name, out glyph);
        }

        public static Glyph GetGlyph(string name)
        {
            Glyph glyph;
            return TryGetGlyph(name, out glyph) ? glyph : null;
        }

        internal static ButtonSkin GetButtonSkin(string name)
        {
            object skin;
            return name != null && Skins.TryGetValue(name, out skin) && skin is ButtonSkin ? (ButtonSkin)skin : new ButtonSkin();
        }

        private static void RequireProduct(string product)
        {
            if (!Products.Contains(product))
            {
                throw new ArgumentException("Unknown skin product: " + product, "product");
            }
        }
    }

    /// <summary>
    /// Colours of the Office 2010 blue theme.
    /// </summary>
    internal static class Theme
    {
        public static readonly Color RibbonBack = Color.FromArgb(219, 230, 244);
        public static readonly Color PageBack = Color.FromArgb(233, 240, 250);
        public static readonly Color GroupBorder = Color.FromArgb(170, 192, 222);
        public static readonly Color Caption = Color.FromArgb(62, 106, 170);
        public static readonly Color HoverFill = Color.FromArgb(255, 232, 166);
        public static readonly Color PressedFill = Color.FromArgb(255, 204, 112);
        public static readonly Color HotBorder = Color.FromArgb(219, 179, 83);
    }
}
