// Stand-in for CustomControls.cButton, the image button of the product's own control library,
// which is not available. It keeps the properties the popup's designer sets and shows
// NormalImage, HoverImage and DownImage as the mouse moves over and presses it; the icon and
// second-text settings are kept but not drawn.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CustomControls
{
    public class cButton : Button
    {
        public Color DisabledBackColor { get; set; }
        public Color DisabledColor { get; set; }
        public Font DisabledFont { get; set; }
        public Image DisabledIcon { get; set; }
        public Image DisabledImage { get; set; }
        public Color DownBackColor { get; set; }
        public Color DownColor { get; set; }
        public Font DownFont { get; set; }
        public Image DownIcon { get; set; }
        public Image DownImage { get; set; }
        public Color HoverBackColor { get; set; }
        public Color HoverColor { get; set; }
        public Font HoverFont { get; set; }
        public Image HoverIcon { get; set; }
        public Image HoverImage { get; set; }
        public int IconLeft { get; set; }
        public int IconTop { get; set; }
        public Image NormalIcon { get; set; }
        public Color SecondDisabledColor { get; set; }
        public Font SecondDisabledFont { get; set; }
        public Image SecondDisabledIcon { get; set; }
        public Color SecondDownColor { get; set; }
        public Font SecondDownFont { get; set; }
        public Image SecondDownIcon { get; set; }
        public Color SecondHoverColor { get; set; }
        public Font SecondHoverFont { get; set; }
        public Image SecondHoverIcon { get; set; }
        public int SecondIconLeft { get; set; }
        public int SecondIconTop { get; set; }
        public Color SecondNormalColor { get; set; }
        public Font SecondNormalFont { get; set; }
        public Image SecondNormalIcon { get; set; }
        public bool SecondShowText { get; set; }
        public string SecondText { get; set; }
        public int SecondTextLeft { get; set; }
        public int SecondTextTop { get; set; }
        public bool SecondUseIconLeft { get; set; }
        public bool SecondUseIconTop { get; set; }
        public bool SecondUseTextLeft { get; set; }
        public bool SecondUseTextTop { get; set; }
        public bool SinglePixelImage { get; set; }
        public int TextLeft { get; set; }
        public int TextTop { get; set; }
        public bool UseIconLeft { get; set; }
        public bool UseIconTop { get; set; }
        public bool UseTextLeft { get; set; }
        public bool UseTextTop { get; set; }

        private Image m_NormalImage;

        public Image NormalImage
        {
            get { return m_NormalImage; }
            set { m_NormalImage = value; BackgroundImage = value; }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            BackgroundImage = HoverImage ?? m_NormalImage;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            BackgroundImage = m_NormalImage;
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            BackgroundImage = DownImage ?? BackgroundImage;
            base.OnMouseDown(e);
        }
    }
}
