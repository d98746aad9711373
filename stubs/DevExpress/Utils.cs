// Stand-in for DevExpress (DevExpress.Utils, DevExpress.Skins, DevExpress.UserSkins): appearance and
// look-and-feel property holders, the image collection and skin registration, written from the product's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;

namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        Default, True
    }

    public enum HorzAlignment
    {
        Default, Center
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseBorderColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
    }

    // Colours and font of a control part. Changing ForeColor raises Changed.
    public class AppearanceObject
    {
        private Color _foreColor;

        internal event EventHandler Changed;

        public Color ForeColor
        {
            get { return _foreColor; }
            set
            {
                _foreColor = value;
                var handler = Changed;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public Color BorderColor { get; set; }
        public Font Font { get; set; }
        public LinearGradientMode GradientMode { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();
    }

    // Skins are not painted: the settings are only kept.
    public class LookAndFeelSettings
    {
        public string SkinName { get; set; }
        public bool UseDefaultLookAndFeel { get; set; } = true;
    }

    // What the designer reads from the resx for an ImageCollection; it carries no images.
    [Serializable]
    public class ImageCollectionStreamer
    {
    }

    public class ImageCollectionImages : List<Image>
    {
        // Images are not drawn, so their key names are not kept.
        public void SetKeyName(int index, string name)
        {
        }
    }

    public class ImageCollection : Component, ISupportInitialize
    {
        public ImageCollectionStreamer ImageStream { get; set; }
        public ImageCollectionImages Images { get; } = new ImageCollectionImages();

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

namespace DevExpress.Skins
{
    public class SkinManager
    {
        public static SkinManager Default { get; } = new SkinManager();

        // Skins are not painted, so a registered skin assembly changes nothing.
        public void RegisterAssembly(Assembly assembly)
        {
        }
    }
}

namespace DevExpress.UserSkins
{
    // The assembly holding the skin "MySkin_Dark Side1" (this one).
    public class SkinProject1
    {
    }
}
