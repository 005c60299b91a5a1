/*
 * Renders a configurable barcode as an ASP.NET web control and also answers the image requests its
 * own markup produces. Render emits one of three kinds of img tag: an inline base64 data URI, a
 * link back to the current page, or a link to a handler path. The last two carry every non-default
 * setting in a query string built by GetHandlerRequestString. HandleBarcodeRequest, called from
 * OnInit or ProcessRequest, reads that query string back into the properties, rebuilds the image,
 * streams it and ends the response. Simple settings live in view state, while the Thickness and
 * symbology option objects sit in lazily created fields that are flattened to strings around
 * view-state tracking and parsed back on load. Every draw first calls EnsureBarcodeIsValid so the
 * image reflects the current settings.
 */
#region Supporting Namespace References

using System;
using System.IO;
using System.Drawing;
using System.Web;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Imaging;
using RenlaLiaDesign;
using BarcodeDesign;
using OptionDefaults;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;

#endregion Supporting Namespace References

namespace RenlaLia.Web
{
    /// <summary>
    /// The control is both the page element and, through IHttpHandler, the endpoint that streams
    /// the image bytes. It implements BarcodeOptions and hands itself to BarcodeImage, so the
    /// drawing reads its settings straight from these properties.
    /// </summary>
    [ToolboxData("<{0}:RenlaLiaControl ID='RenlaLia1' runat=\"server\" />"),
    ToolboxBitmap(typeof(RenlaLiaControl), "res.RenlaLiaControl.bmp"),
    Description("RenlaLia Barcode Control for ASP.NET"), DefaultProperty("Barcode"),
    Designer(typeof(RenlaLiaControlDesigner))]
    public class RenlaLiaControl : WebControl, BarcodeOptions, IHttpHandler
    {
        /// <summary>
        /// Replaced wholesale by EnsureBarcodeIsValid rather than updated. Width, Height and
        /// SetWidth read ImageWidth and ModuleCount from whichever instance was built last, so
        /// those values reflect settings only as of that rebuild.
        /// </summary>
        BarcodeConfiguration.BarcodeImage _drawing;
        /// <summary>
        /// These fields are created on first access by their getters and stay null until then.
        /// TrackViewState and SaveViewState test for null to skip persisting objects nobody
        /// touched.
        /// </summary>
        Thickness _margin;
        Thickness _padding;
        Thickness _quietZone;
        /// <summary>
        /// Same lazy pattern as the Thickness fields above: null means the options were never read
        /// or set, and nothing is written to view state for them.
        /// </summary>
        Code11Options _code11Options;
        Code39Options _code39Options;
        Standard2Of5Options _standard2of5Options;
        CodabarOptions _codabarOptions;
        Interleaved2Of5Options _interleaved2of5Options;
        MsiPlesseyOptions _msiPlesseyOptions;
        /// <summary>
        /// Backs the hidden ForeColor override in a plain field instead of view state, so its value
        /// is not carried across postbacks.
        /// </summary>
        Color _foreColor;

        #region IHttpHandler Members

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
                public bool IsReusable
        {
            // ProcessRequest sets this instance's properties, so each request gets its own.
            get { return false; }
        }

        /// <summary>
        /// Reads this.Context rather than the context argument. It produces output only when that
        /// context's query string has a non-empty Barcode value.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public void ProcessRequest(HttpContext context)
        {
            //handle request
            HandleBarcodeRequest();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Unset reads as an empty string, and both img renderers then leave out the alt attribute
        /// entirely.
        /// </summary>
        [Category("Appearance"), Bindable(true), Description("Alt text for the image"), DefaultValue("")]
        public string AlternateText
        {
            get
            {
                object o = ViewState["AlternateText"];
                return (o != null ? (string)o : "");
            }
            set { ViewState["AlternateText"] = value; }
        }
        /// <summary>
        /// Falls back to the sample value when unset. GetHandlerRequestString and
        /// HandleBarcodeRequest use the same literal as the default, so all three must agree or a
        /// real value could be dropped from, or wrongly restored by, the query string.
        /// </summary>
        [Category("Barcode"), Bindable(true), Description("Barcode value"), DefaultValue("123456789012")]
        public string Barcode
        {
            get { return (string)ViewState["Barcode"] ?? "123456789012"; }
            set { ViewState["Barcode"] = value; }
        }

        /// <summary>
        /// An empty value contributes zero height to the layout sums, because
        /// GetDrawedStringHeightBottom skips measuring it.
        /// </summary>
        [Category("Text"), Description("Supplemental text below the barcode"), Bindable(true), DefaultValue("")]
        public string BottomText
        {
            get { return (string)ViewState["BottomText"] ?? ""; }
            set { ViewState["BottomText"] = value; }
        }

        /// <summary>
        /// Same as BottomText: empty text is not measured and adds no height above the bars.
        /// </summary>
        [Category("Text"), Description("Supplemental text above the barcode"), Bindable(true), DefaultValue("")]
        public string TopText
        {
            get { return (string)ViewState["TopText"] ?? ""; }
            set { ViewState["TopText"] = value; }
        }

		/// <summary>
		/// The unset value is BottomCenter, and GetHandlerRequestString omits the value whenever it
		/// equals that default.
		/// </summary>
		[Category("Text"), DefaultValue(typeof(BarcodeTextPosition), "BottomCenter"), 
		 Description("Position of the human readable text. Note: If BarcodeTextVisible is set to False, this property is ignored.")]
		public BarcodeTextPosition BarcodeTextPosition
		{
			get
			{
				object val = ViewState["BarcodeTextPosition"];
				return val != null ? ((BarcodeTextPosition)val) : BarcodeTextPosition.BottomCenter;
			}
			set {ViewState["BarcodeTextPosition"] = value;}
		}

        /// <summary>
        /// Center when unset; the query string carries it only when it differs.
        /// </summary>
        [Category("Text"), DefaultValue(typeof(HorizontalAlignment), "Center"), Description("Horizontal alignment of supplemental text below the barcode")]
        public HorizontalAlignment BottomTextAlignment
        {
            get
            {
                object val = ViewState["BottomTextAlignment"];
                return val != null ? ((HorizontalAlignment)val) : HorizontalAlignment.Center;
            }
            set { ViewState["BottomTextAlignment"] = value; }
        }



        [Category("Text"), DefaultValue(typeof(HorizontalAlignment), "Center"), Description("Horizontal alignment of supplemental text above the barcode")]
        public HorizontalAlignment TopTextAlignment
        {
            get
            {
                object val = ViewState["TopTextAlignment"];
                return val != null ? ((HorizontalAlignment)val) : HorizontalAlignment.Center;
            }
            set { ViewState["TopTextAlignment"] = value; }
        }

        /// <summary>
        /// A missing view-state entry counts as true, so only an explicit false hides the text and
        /// removes its measured height in GetImageHeight.
        /// </summary>
        [Category("Text"), DefaultValue(true), Description("Visibility of the human readable text")]
        public bool BarcodeTextVisible
        {
            get
            {
                object val = ViewState["BarcodeTextVisible"];
                return (val == null || (bool)val);
            }
            set { ViewState["BarcodeTextVisible"] = value; }
        }
       
        /// <summary>
        /// Overridden so the unset value comes from DefaultOptions instead of the base default.
        /// GetHandlerRequestString compares against that same default and sends the color as a
        /// WebColorConverter string.
        /// </summary>
        [DefaultValue(typeof(Color), "White"), Description("Background color of the image"), TypeConverter(typeof(WebColorConverter))]
        public override Color BackColor
        {
            get
            {
                object o = ViewState["BackColor"];
                return (o != null ? (Color)o : DefaultOptions.DefaultBackColor);
            }
            set { ViewState["BackColor"] = value; }
        }


        /// <summary>
        /// Unset falls back to DefaultOptions.BorderColor, the same value HandleBarcodeRequest
        /// restores when the key is absent.
        /// </summary>
        [Category("Appearance"), DefaultValue(typeof(Color), "Black"), Description("Color of the border around the image"), TypeConverter(typeof(WebColorConverter))]
        public override Color BorderColor
        {
            get
            {
                object o = ViewState["BorderColor"];
                return (o != null ? (Color)o : DefaultOptions.BorderColor);
            }
            set { ViewState["BorderColor"] = value; }
        }

        /// <summary>
        /// Color of the bars, distinct from the text colors below; its unset value is
        /// DefaultOptions.DefaultForeColor.
        /// </summary>
        [Category("Appearance"), DefaultValue(typeof(Color), "Black"), Description("Color of the barcode bars "), TypeConverter(typeof(WebColorConverter))]
        public Color BarcodeColor
        {
            get
            {
                object o = ViewState["BarcodeColor"];
                return (o != null ? (Color)o : DefaultOptions.DefaultForeColor);
            }
            set { ViewState["BarcodeColor"] = value; }
        }

        /// <summary>
        /// Falls back to DefaultOptions.BarcodeTextColor. It travels in the handler URL only when
        /// it differs from that.
        /// </summary>
        [Category("Text"), DefaultValue(typeof(Color), "Black"), Description("Color of the barcode text"), TypeConverter(typeof(WebColorConverter))]
        public Color BarcodeTextColor
        {
            get
            {
                object o = ViewState["BarcodeTextColor"];
                return (o != null ? (Color)o : DefaultOptions.BarcodeTextColor);
            }
            set { ViewState["BarcodeTextColor"] = value; }
        }

        [Category("Text"), DefaultValue(typeof(Color), "Black"), Description("Color of the supplemental text below the barcode"), TypeConverter(typeof(WebColorConverter))]
        public Color BottomTextColor
        {
            get
            {
                object o = ViewState["BottomTextColor"];
                return (o != null ? (Color)o : DefaultOptions.BottomTextColor);
            }
            set { ViewState["BottomTextColor"] = value; }
        }

        [Category("Text"), DefaultValue(typeof(Color), "Black"), Description("Color of the supplemental text above the barcode"), TypeConverter(typeof(WebColorConverter))]
        public Color TopTextColor
        {
            get
            {
                object o = ViewState["TopTextColor"];
                return (o != null ? (Color)o : DefaultOptions.TopTextColor);
            }
            set { ViewState["TopTextColor"] = value; }
        }

        /// <summary>
        /// Unset fonts fall back to DefaultOptions. The handler URL carries a changed font as a
        /// FontConverter string, which GetFontFromString parses back.
        /// </summary>
        [Category("Text"), DefaultValue(typeof(Font), "Arial,10pt"), Description("Font of the barcode text")]
        public Font BarcodeTextFont
        {
            get
            {
                object o = ViewState["BarcodeTextFont"];
                return (o != null ? (Font)o : DefaultOptions.BarcodeTextFont);
            }
            set { ViewState["BarcodeTextFont"] = value; }
        }

        /// <summary>
        /// Also measured by GetDrawedStringHeightBottom when BottomText is non-empty, so a larger
        /// font grows the image height.
        /// </summary>
        [Category("Text"), DefaultValue(typeof(Font), "Arial,10pt"), Description("Font of the supplemental text below the barcode")]
        public Font BottomTextFont
        {
            get
            {
                object o = ViewState["BottomTextFont"];
                return (o != null ? (Font)o : DefaultOptions.BottomTextFont);
            }
            set { ViewState["BottomTextFont"] = value; }
        }

        /// <summary>
        /// Measured by GetDrawedStringHeightTop when TopText is non-empty.
        /// </summary>
        [Category("Text"), DefaultValue(typeof(Font), "Arial,10pt"), Description("Font of the supplemental text above the barcode")]
        public Font TopTextFont
        {
            get
            {
                object o = ViewState["TopTextFont"];
                return (o != null ? (Font)o : DefaultOptions.TopTextFont);
            }
            set { ViewState["TopTextFont"] = value; }
        }

        /// <summary>
        /// The unset value is DefaultOptions.MarginWidth, which the query-string code also treats
        /// as the border default. Both height calculations count it twice, once above and once
        /// below.
        /// </summary>
        [Category("Appearance"), DefaultValue(typeof(Unit), "0px"), Description("Width of the border around the image")]
        public override Unit BorderWidth
        {
            get
            {
                object o = ViewState["BorderWidth"];
                return (o != null ? (Unit)o : DefaultOptions.MarginWidth);
            }
            set { ViewState["BorderWidth"] = value; }
        }

		/// <summary>
		/// Derived rather than stored, hence hidden from designer serialization. Without rotation
		/// or at 180 degrees it is the drawn image width. For any other rotation the axes swap, so
		/// the vertical layout height from GetImageHeight becomes the width. Setting it adjusts
		/// XDimension or BarcodeHeight through SetWidth or SetHeight.
		/// </summary>
		[Category("Layout"), 
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
		 RefreshProperties(RefreshProperties.All), 
		 Description("Width of the entire control. Includes width of barcode, text, quiet zone, padding, border, and margin.")]
		public override System.Web.UI.WebControls.Unit Width
		{
			// ImageWidth comes from the image as last built by the constructor or
			// EnsureBarcodeIsValid, not from a fresh build.
			get 
			{
				return ((RotateDegrees.None == Rotate || RotateDegrees.Rotate180 == Rotate)
								? new Unit(_drawing.ImageWidth)
								: new Unit(GetImageHeight(BarcodeHeight.Value)));
			}
			// The requested size lands on whichever axis is horizontal after rotation. With a
			// sideways rotation, setting Width changes the bar height.
			set 
			{ 
				if ((RotateDegrees.None == Rotate) || (RotateDegrees.Rotate180 == Rotate))
				{
					this.SetWidth(value);
				}
				else
				{
					this.SetHeight(value);
				}
			}
		}

		/// <summary>
		/// Mirror of Width: unrotated or at 180 degrees it is the full vertical layout size,
		/// otherwise the image width.
		/// </summary>
		[Category("Layout"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), RefreshProperties(RefreshProperties.All),
		 Description("Height of the entire control. Includes height of barcode, text, quiet zone, padding, border, and margin.")]
		public override System.Web.UI.WebControls.Unit Height
		{
			get 
			{
				return ((RotateDegrees.None == Rotate) || (RotateDegrees.Rotate180 == Rotate))
							 ? new Unit(GetImageHeight(BarcodeHeight.Value))
							 : new Unit(_drawing.ImageWidth);
			}
			// With a sideways rotation, setting Height goes to SetWidth and changes XDimension
			// instead of the bar height.
			set 
			{
				if ((RotateDegrees.None == Rotate) || (RotateDegrees.Rotate180 == Rotate))
				{
					this.SetHeight(value);
				}
				else
				{
					this.SetWidth(value);
				}
			}
		}

        /// <summary>
        /// Bar height alone. GetImageHeight adds text, quiet zone, padding, margin and border to
        /// it, and SetHeight subtracts those back out.
        /// </summary>
        [Category("Layout"), DefaultValue(typeof(Unit), "96px"), RefreshProperties(RefreshProperties.All), 
		 Description("Height of the barcode.  Does not include the height of text, quiet zone, padding, border, nor margin. This setting does not change when rotating the control.")]
        public Unit BarcodeHeight
        {
            get
            {
                if (ViewState["BarcodeHeight"] != null)
                {
                    return ((Unit)ViewState["BarcodeHeight"]);
                }
                return DefaultOptions.DefaultHeight;
            }
            set { ViewState["BarcodeHeight"] = value; }
        }

        /// <summary>
        /// SetWidth changes this in whole steps to resize the control, since every bar width scales
        /// with it.
        /// </summary>
        [Category("Layout"), DefaultValue(typeof(Unit), "1px"), RefreshProperties(RefreshProperties.All),
        Description("X Dimension is the width of the narrowest bars in a barcode. This setting affects the width of the entire barcode, as all bar widths in a barcode are multiples of this value. The X Dimension should be set to a multiple of the printer dot or pixel size. For example, 1px, or 1/96 inch (0.0104in) when DPI is set to 96")]
        public Unit XDimension
        {
            get
            {
                object o = ViewState["XDimension"];
                return (o != null ? (Unit)o : DefaultOptions.NarrowBarWidth);
            }
            set { ViewState["XDimension"] = value; }
        }

        /// <summary>
        /// Kept in a field, not view state. TrackViewState and SaveViewState copy FormatValues into
        /// view state, and LoadViewState parses that string back into the same object.
        /// </summary>
        [Category("Layout"), DefaultValue(typeof(Thickness), "0"), NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Description("Space around the image, outside of the border, if any.")]
        public Thickness Margin
        {
            get { return _margin ?? (_margin = new Thickness(0)); }
            set { _margin = value; }
        }

        /// <summary>
        /// Persisted the same way as Margin. Only Top and Bottom enter the height sums here.
        /// </summary>
        [Category("Layout"), DefaultValue(typeof(Thickness), "0"), NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Description("Space around the image, inside of the border, if any.")]
        public Thickness Padding
        {
            get { return _padding ?? (_padding = new Thickness(0)); }
            set { _padding = value; }
        }

        /// <summary>
        /// Only the Top and Bottom values are used by the height calculations in this class.
        /// </summary>
        [Category("Layout"), DefaultValue(typeof(Thickness), "10px,0px"), NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Description("Quiet zone is empty space around the barcode. Format: 'Left,Top,Right,Bottom'. For example: 5px,0px,5px,0px")]
        public Thickness QuietZone
        {
            get { return _quietZone ?? (_quietZone = new Thickness(10, 0)); }
            set { _quietZone = value; }
        }

        /// <summary>
        /// The literal 96 is repeated as the default in GetHandlerRequestString and
        /// HandleBarcodeRequest and must stay equal to this one.
        /// </summary>
        [Category("Appearance"), DefaultValue(96), Description("Dots Per Inch setting used for the image. This setting should be matched with the DPI of the display method. (Most browsers use 96 DPI by default)")]
        public int Dpi
        {
            get
            {
                object o = ViewState["Dpi"];
                return o != null ? (int)o : 96;
            }
            set { ViewState["Dpi"] = value; }
        }

        /// <summary>
        /// Besides choosing the encoding, it decides whether GetMiscExtraWidth and
        /// GetHeightAdaption change the computed height.
        /// </summary>
        [Category("Barcode"), DefaultValue(Symbology.Code128), Description("The symbology (type of barcode) used by the control")]
        public Symbology Symbology
        {
            get
            {
                object o = ViewState["Symbology"];
                return o != null ? (Symbology)o : Symbology.Code128;
            }
            set { ViewState["Symbology"] = value; }
        }

        /// <summary>
        /// Picks which of the three Render paths writes the img tag. A value outside those three
        /// cases makes Render write nothing.
        /// </summary>
        [Category("Appearance"), DefaultValue(RenderMethodType.InlineImage), Description("Method used to display the control in web page")]
        public RenderMethodType RenderMethod
        {
            get
            {
                object o = ViewState["RenderMethod"];
                return (o != null ? (RenderMethodType)o : RenderMethodType.InlineImage);
            }
            set { ViewState["RenderMethod"] = value; }
        }

        /// <summary>
        /// Mapped both to a System.Drawing ImageFormat and to a MIME type. The two switches must
        /// list the same values, or the unlisted one throws.
        /// </summary>
        [Category("Appearance"), DefaultValue(ImageFileFormat.Gif), Description("Type of image used to display the control")]
        public ImageFileFormat ImageFileFormat
        {
            get
            {
                object o = ViewState["ImageFileFormat"];
                return (o != null ? (ImageFileFormat)o : ImageFileFormat.Gif);
            }
            set { ViewState["ImageFileFormat"] = value; }
        }

        /// <summary>
        /// Decides whether Width and Height swap axes; only None and Rotate180 keep them as drawn.
        /// </summary>
        [Category("Appearance"), DefaultValue(RotateDegrees.None), Description("Rotation of the barcode")]
        public RotateDegrees Rotate
        {
            get
            {
                object o = ViewState["Rotate"];
                return (o != null ? (RotateDegrees)o : RotateDegrees.None);
            }
            set { ViewState["Rotate"] = value; }
        }

        /// <summary>
        /// Solid when unset; sent in the handler URL by enum name when changed.
        /// </summary>
        [Category("Appearance"), DefaultValue(System.Drawing.Drawing2D.DashStyle.Solid), Description("Dash style of the border around the image.")]
        public System.Drawing.Drawing2D.DashStyle BorderDashStyle
        {
            get 
            {
                object o = ViewState["BorderDashStyle"];
                return (o != null ? (System.Drawing.Drawing2D.DashStyle)o 
                : System.Drawing.Drawing2D.DashStyle.Solid);
            }
            set { ViewState["BorderDashStyle"] = value; }
        }

        /// <summary>
        /// Built from DefaultOptions.Code11Defaults on first access. Until then the field is null,
        /// which view-state saving treats as untouched.
        /// </summary>
        [Category("Symbology Specific Options"), Description("Options for Code 11 Symbology"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content), NotifyParentProperty(true), DefaultValue(typeof(Code11Options), "None,True")]
        public Code11Options Code11Options
        {
            get { return _code11Options ?? (_code11Options = new Code11Options(DefaultOptions.Code11Defaults)); }
            set { _code11Options = value; }
        }

        /// <summary>
        /// Lazily created like Code11Options; its state round-trips through ToSettingsString and
        /// ParseSettings.
        /// </summary>
        [Category("Symbology Specific Options"), Description("Options for Code 39 and Code 39 Symbologies"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content), NotifyParentProperty(true), DefaultValue(typeof(Code39Options), "False,True,3")]
        public Code39Options Code39Options
        {
            get { return _code39Options ?? (_code39Options = new Code39Options(DefaultOptions.Code39Defaults)); }
            set { _code39Options = value; }
        }

        /// <summary>
        /// Persisted through ToSettingsString and restored with ApplySettingsString in
        /// LoadViewState.
        /// </summary>
        [Category("Symbology Specific Options"), Description("Options for Standard 2 Of 5 Symbology"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content), NotifyParentProperty(true), DefaultValue(typeof(Standard2Of5Options), "False,True,3")]
        public Standard2Of5Options Standard2Of5Options
        {
            get { return _standard2of5Options ?? (_standard2of5Options = new Standard2Of5Options(DefaultOptions.Standard2Of5Defaults)); }
            set { _standard2of5Options = value; }
        }

        /// <summary>
        /// Persisted with SerializeOptions and restored with DeserializeOptions. The query string
        /// compares it with the defaults through CodabarOptionsConverter strings.
        /// </summary>
        [Category("Symbology Specific Options"), Description("Options for Codabar Symbology"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content), NotifyParentProperty(true)]
        public CodabarOptions CodabarOptions
        {
            get { return _codabarOptions ?? (_codabarOptions = new CodabarOptions(DefaultOptions.CodabarDefaults)); }
            set { _codabarOptions = value; }
        }

        /// <summary>
        /// Its BearerBars and BearerBarsWidth feed GetMiscExtraWidth, adding height when the
        /// symbology is Interleaved 2 of 5.
        /// </summary>
        [Category("Symbology Specific Options"), Description("Options for Interleaved 2 of 5 Symbology"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content), NotifyParentProperty(true),
        DefaultValue(typeof(Interleaved2Of5Options), "False,True,None,5px,True,3")]
        public Interleaved2Of5Options Interleaved2Of5Options
        {
            get
            {
                return _interleaved2of5Options ??
                       (_interleaved2of5Options = new Interleaved2Of5Options(DefaultOptions.Interleaved2Of5Defaults));
            }
            set { _interleaved2of5Options = value; }
        }

        /// <summary>
        /// Lazily created like the other option objects and persisted through ToSettingsString.
        /// </summary>
        [Category("Symbology Specific Options"), Description("Options for MSI Plessey Symbology"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content), NotifyParentProperty(true),
        DefaultValue(typeof(MsiPlesseyOptions), "None,True")]
        public MsiPlesseyOptions MsiPlesseyOptions
        {
            get { return _msiPlesseyOptions ?? (_msiPlesseyOptions = new MsiPlesseyOptions(DefaultOptions.MsiPlesseyDefaults)); }
            set { _msiPlesseyOptions = value; }
        }

        /// <summary>
        /// Stored directly in view state, unlike the option objects above.
        /// </summary>
        [Category("Symbology Specific Options"), DefaultValue(Code128Subset.Auto), 
		Description("Code 128 Subset. Use Auto unless you have very good reason to do otherwise.")]
        public Code128Subset Code128Subset
        {
            get
            {
                object o = ViewState["Code128Subset"];
                return (o != null ? (Code128Subset)o : Code128Subset.Auto);
            }
            set { ViewState["Code128Subset"] = value; }
        }

        /// <summary>
        /// Parentheses when unset; sent by enum name when changed.
        /// </summary>
        [Category("Symbology Specific Options"), DefaultValue(Gs1TextFormat.Parentheses), Description("Format of the text in GS1-128 barcodes")]
        public Gs1TextFormat Gs1TextFormat
        {
            get
            {
                object o = ViewState["Gs1TextFormat"];
                return (o != null ? (Gs1TextFormat)o : Gs1TextFormat.Parentheses);
            }
            set { ViewState["Gs1TextFormat"] = value; }
        }

        /// <summary>
        /// Passes straight through to the base and is hidden from designers and IntelliSense in
        /// favour of BorderDashStyle.
        /// </summary>
        [Obsolete("Use BorderDashStyle property instead."), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override BorderStyle BorderStyle
        {
            get { return base.BorderStyle; }
            set { base.BorderStyle = value; }
        }

        /// <summary>
        /// Read-only passthrough kept hidden; text fonts come from the three typed Font properties
        /// instead.
        /// </summary>
        [Obsolete("Use BarcodeTextFont, TopTextFont, BottomTextFont properties instead."), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        [Description("Use BarcodeTextFont, TopTextFont, BottomTextFont properties instead.")]
        public override FontInfo Font
        {
            get { return base.Font; }
        }

        /// <summary>
        /// Hidden and not used by any code in this class; the visible color properties above are
        /// what reach the drawing.
        /// </summary>
        [Obsolete("Use BarcodeTextColor, TopTextColor, BottomTextColor properties insetad."), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        /// <summary>
        /// Rebuilds the image first, so the answer reflects the current settings rather than a
        /// stale build.
        /// </summary>
        public bool IsBarcodeValid
        {
            get
            {
                EnsureBarcodeIsValid();
                return _drawing.IsBarcodeValid;
            }
        }

        /// <summary>
        /// A fixed 65 mils converted to pixels. GetHeightAdaption subtracts it for the UPC and EAN
        /// symbologies.
        /// </summary>
        private float GuardBarExtension
        {
            get { return (float)Utilities.ValueHelper.MilsToPixels(65d); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Building an image up front gives Width, Height and SetWidth an ImageWidth and
        /// ModuleCount to read before any render has happened.
        /// </summary>
        public RenlaLiaControl()
        {
            _drawing = new BarcodeConfiguration.BarcodeImage(this);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Draws the barcode on graphics (System.Drawing.Graphics) object, includes margin, border, quiet zone, text, etc
        /// </summary>
        /// <param name="graphics">System.Drawing.Graphics target</param>
        public void DrawOnGraphics(Graphics graphics)
        {
            // Rebuilds before drawing so settings changed since the last build take effect.
            EnsureBarcodeIsValid();
            _drawing.DrawBarcode(graphics);
        }

        /// <summary>
        /// Saves barcode to a file on disk
        /// </summary>
        /// <param name="fileName">Full path to file</param>
        public void SaveToFile(string fileName)
        {
            EnsureBarcodeIsValid();
            // The format is resolved before any bitmap is created, so an unknown format throws
            // before anything is allocated.
            ImageFormat imageFormat = GetDrawingImageFormat();
            // The bitmap size comes from Width and Height, which already honor rotation, truncated
            // to whole pixels.
            using (Bitmap drawingBitmap = new Bitmap((int)Width.Value, (int)Height.Value))
            using (Graphics graphics = Graphics.FromImage(drawingBitmap))
            {
                _drawing.DrawBarcode(graphics);
                drawingBitmap.Save(fileName, imageFormat);
            }
        }

        #endregion

        #region Supporting Methods

        /// <summary>
        /// Maps the control's format enum to the System.Drawing encoder. Any value other than Gif,
        /// Jpeg or Png throws.
        /// </summary>
        private ImageFormat GetDrawingImageFormat()
        {
            switch (ImageFileFormat)
            {
                case ImageFileFormat.Gif:
                    return ImageFormat.Gif;
                case ImageFileFormat.Jpeg:
                    return ImageFormat.Jpeg;
                case ImageFileFormat.Png:
                    return ImageFormat.Png;
                default:
                    throw new Exception("Unknown Image Format!");
            }
        }

        /// <summary>
        /// MIME type used both in inline data URIs and as the response content type. It must cover
        /// the same values as GetDrawingImageFormat.
        /// </summary>
        private string GetContentFromImageFileFormat()
        {
            switch (ImageFileFormat)
            {
                case ImageFileFormat.Gif:
                    return "image/gif";
                case ImageFileFormat.Jpeg:
                    return "image/jpeg";
                case ImageFileFormat.Png:
                    return "image/png";
                default:
                    throw new Exception("Unknown Image Format!");
            }
        }

        /// <summary>
        /// Lets a page that hosts the control answer its own LinkToSelf img request. When the query
        /// string has a Barcode value, HandleBarcodeRequest writes the image and ends the response
        /// during Init, so the rest of the page lifecycle does not run.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            HandleBarcodeRequest();
        }

        /// <summary>
        /// Acts only in design mode. It writes the value through its PropertyDescriptor and
        /// notifies the designer, so values changed indirectly by SetWidth and SetHeight reach the
        /// property grid and markup. The designer host is looked up on the site's container,
        /// falling back to the owner's container for a nested container; without a host it returns
        /// after setting the value.
        /// </summary>
        private void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            if (this.DesignMode)
            {
                PropertyDescriptor pd = TypeDescriptor.GetProperties(this)[propertyName];
                pd.SetValue(this, newValue);
                IDesignerHost host = Site == null ? null : Site.Container as IDesignerHost;
                if (host == null)
                {
                    INestedContainer container = Site.Container as INestedContainer;
                    if (container == null)
                        return;

                    host = container.Owner.Site.Container as IDesignerHost;
                }

                if (host == null)
                    return;

                RenlaLiaControlDesigner designer = (RenlaLiaControlDesigner)host.GetDesigner(this);
                designer.OnComponentChanged(this, new ComponentChangedEventArgs(this, pd, oldValue, newValue));
            }
        }

        /// <summary>
        /// Turns a requested total height into a bar height by removing everything else. For
        /// example, a request of 150 with 30 taken by text, border and spacing gives BarcodeHeight
        /// 120.
        /// </summary>
        private void SetHeight(Unit value)
        {
            Unit oldValue = this.BarcodeHeight;
            Unit newValue = new Unit(GetBarcodeHeight(value.Value));
            this.BarcodeHeight = newValue;
            OnPropertyChanged("BarcodeHeight", oldValue, newValue);
        }

        /// <summary>
        /// Resizes only in whole XDimension steps. The gap between the requested and current image
        /// width is divided by ModuleCount, truncated, and added to XDimension. For example, with
        /// ModuleCount 100, ImageWidth 200, XDimension 2 and a request of 350, the gap is 150, the
        /// multiple is 1, and XDimension becomes 3. The new value is a pixel Unit.
        /// </summary>
        private void SetWidth(Unit value)
        {
            double minWidth = _drawing.ModuleCount;
            double difference = value.Value - _drawing.ImageWidth;
            int differenceMultiple = (int)(difference / minWidth); //difference expressed as multiple of min width
            // A gap smaller than one ModuleCount truncates to zero and leaves XDimension
            // unchanged.
            if (differenceMultiple != 0)
            {
                double xDimSteps = XDimension.Value + differenceMultiple;
                // A shrink that would bring XDimension to zero or below is not applied.
                if (xDimSteps > 0)
                {
                    Unit oldValue = new Unit(XDimension.Value, XDimension.Type);
                    Unit newValue = new Unit(xDimSteps);
                    this.XDimension = newValue;
                    OnPropertyChanged("XDimension", oldValue, newValue);
                }
            }
        }

        /// <summary>
        /// Returns the bearer bar width only for Interleaved 2 of 5 with bearer bars enabled. Both
        /// height sums add it twice, once for the top and once for the bottom.
        /// </summary>
        private double GetMiscExtraWidth()
        {
            if ((Symbology == Symbology.Interleaved2Of5) && (Interleaved2Of5Options.BearerBars != Interleaved2Of5BearerBars.None))
            {
                return Interleaved2Of5Options.BearerBarsWidth.Value;
            }
            return 0;
        }

        /// <summary>
        /// For UPC-A, UPC-E, EAN-13 and EAN-8 it returns the guard bar extension, which the height
        /// sums subtract; for all other symbologies it returns zero.
        /// </summary>
        private double GetHeightAdaption()
        {
            switch (Symbology)
            {
                case Symbology.UpcA:
                case Symbology.UpcE:
                case Symbology.Ean13:
                case Symbology.Ean8:
                    return GuardBarExtension;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Sums the full vertical size. That is the border twice, the three text heights, the bars,
        /// the top and bottom quiet zone, padding and margin, and the bearer bars twice, minus the
        /// guard extension. For example, border 1, barcode text 15, bars 96 and everything else
        /// zero give 2 + 15 + 96 = 113.
        /// </summary>
        private double GetImageHeight(double barcodeHeight)
        {
            float topTextHeight, barcodeTextHeight, bottomTextHeight;
            // The scratch bitmap only supplies a Graphics for MeasureString; nothing is drawn on
            // it.
            using (Bitmap containerBitmap = new System.Drawing.Bitmap(500, 500))
            using (Graphics containerGraphics = Graphics.FromImage(containerBitmap))
            {
                topTextHeight = GetDrawedStringHeightTop(containerGraphics);
                barcodeTextHeight = GetDrawedStringHeightBarcode(containerGraphics);
                bottomTextHeight = GetDrawedStringHeightBottom(containerGraphics);
                double drawingHeight =
                          BorderWidth.Value * 2 + topTextHeight + barcodeTextHeight + bottomTextHeight + barcodeHeight
                          + QuietZone.Top.Value + QuietZone.Bottom.Value
                          + Padding.Top.Value + Padding.Bottom.Value
                          + Margin.Top.Value + Margin.Bottom.Value
                          + GetMiscExtraWidth() * 2
                          - GetHeightAdaption();
                            
                            return drawingHeight;
            }
        }

        /// <summary>
        /// Inverse of GetImageHeight: the same sum without the bars is subtracted from the
        /// requested height and clamped at zero. With 17 of non-bar height, a request of 50 gives
        /// 33 and a request of 10 gives 0. Both sums must stay identical, or a set-then-read of
        /// Height would not round-trip.
        /// </summary>
        private double GetBarcodeHeight(double givenHeight)
        {
            float topTextHeight, barcodeTextHeight, bottomTextHeight;
            using (Bitmap containerBitmap = new System.Drawing.Bitmap(500, 500))
            using (Graphics containerGraphics = Graphics.FromImage(containerBitmap))
            {
                topTextHeight = GetDrawedStringHeightTop(containerGraphics);
                barcodeTextHeight = GetDrawedStringHeightBarcode(containerGraphics);
                bottomTextHeight = GetDrawedStringHeightBottom(containerGraphics);
                double drawingHeightWithoutBarcode =
                          BorderWidth.Value * 2 + topTextHeight + barcodeTextHeight + bottomTextHeight
                          + QuietZone.Top.Value + QuietZone.Bottom.Value
                          + Padding.Top.Value + Padding.Bottom.Value
                          + Margin.Top.Value + Margin.Bottom.Value
                          + GetMiscExtraWidth() * 2
                          - GetHeightAdaption();
                double newMinHeight = Math.Max(givenHeight - drawingHeightWithoutBarcode
                                               , 0);
                return newMinHeight;
            }
        }


        /// <summary>
        /// Contributes zero when the text is hidden; otherwise it measures the Barcode value in
        /// BarcodeTextFont.
        /// </summary>
        private float GetDrawedStringHeightBarcode(Graphics containerGraphics)
        {
            if (!BarcodeTextVisible)
            {
                return 0;
            }

            return GetDrawedStringSize(containerGraphics, Barcode, BarcodeTextFont).Height;
        }

        /// <summary>
        /// Empty or null TopText adds no height, regardless of the font.
        /// </summary>
        private float GetDrawedStringHeightTop(Graphics containerGraphics)
        {
            if (string.IsNullOrEmpty(TopText))
            {
                return 0;
            }
            return GetDrawedStringSize(containerGraphics, TopText, TopTextFont).Height;
        }

        /// <summary>
        /// Empty or null BottomText adds no height, regardless of the font.
        /// </summary>
        private float GetDrawedStringHeightBottom(Graphics containerGraphics)
        {
            if (string.IsNullOrEmpty(BottomText))
            {
                return 0;
            }
            return GetDrawedStringSize(containerGraphics, BottomText, BottomTextFont).Height;
        }


        /// <summary>
        /// Only the Height of the measured size is used by the callers.
        /// </summary>
        private SizeF GetDrawedStringSize(Graphics graphics, String text, Font font)
        {
            return graphics.MeasureString(text, font); 
        }

        #endregion

        #region Render

        /// <summary>
        /// In design mode no page context is available for the runtime paths, so a placeholder is
        /// written instead.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            if (DesignMode)
            {
                //show place holder in design-mode
                RenderDesignTimePlaceHolder(writer);
            }
            else
            {
                switch (RenderMethod)
                {
                    case RenderMethodType.InlineImage:
                        RenderInlineImage(writer);
                        break;

                    case RenderMethodType.LinkToSelf:
                        RenderSelfLink(writer);
                        break;

                    case RenderMethodType.HttpHandler:
                        RenderBarcodeHttpHandlerImg(writer);
                        break;
                }
            }
        }

        /// <summary>
        /// Embeds the whole image as a base64 data URI. No second request is needed, but the page
        /// grows by about four thirds of the image size. The alt text is attribute-encoded, and the
        /// class value is inserted as given.
        /// </summary>
        private void RenderInlineImage(HtmlTextWriter writer)
        {
            EnsureBarcodeIsValid();

            string mime = GetContentFromImageFileFormat();
            string alt = !string.IsNullOrEmpty(AlternateText) ? " alt='" + HttpUtility.HtmlAttributeEncode(AlternateText) + "'" : "";
            string cssClass = !string.IsNullOrEmpty(this.CssClass) ? " class='" + this.CssClass + "'" : "";
            MemoryStream stream = _drawing.RenderImage();
            string outString = "<img" + alt + cssClass + " src='data:" + mime + ";base64," +
                System.Convert.ToBase64String(stream.ToArray()) + "'  border='0' />";
            writer.Write(outString);
        }

        /// <summary>
        /// Points the img at the current page path plus the settings query string, and OnInit on
        /// that page then serves the image. Because every appended pair starts with '&amp;', the
        /// URL looks like 'page.aspx?&amp;Barcode=...'. No alt or class attribute is emitted on
        /// this path.
        /// </summary>
        private void RenderSelfLink(HtmlTextWriter writer)
        {
            EnsureBarcodeIsValid();

            string request = GetHandlerRequestString();
            string pageUrl = this.Context.Request.FilePath;

            string outString = "<img border='0' src='" + pageUrl + "?" + request + "' />";
            writer.Write(outString);
        }

        /// <summary>
        /// Emits a relative RenlaLia.axd URL that the browser resolves against the page's folder.
        /// ProcessRequest serves it wherever that path is mapped to this type.
        /// </summary>
        private void RenderBarcodeHttpHandlerImg(HtmlTextWriter writer)
        {
            EnsureBarcodeIsValid();

            string alt = !string.IsNullOrEmpty(AlternateText) ? " alt='" + HttpUtility.HtmlAttributeEncode(AlternateText) + "'" : "";
            string cssClass = !string.IsNullOrEmpty(this.CssClass) ? " class='" + this.CssClass + "'" : "";

            string request = GetHandlerRequestString();

            string outString = "<img border='0'" + alt + cssClass + " src='RenlaLia.axd?" + request + "' />";
            writer.Write(outString);
        }

        /// <summary>
        /// Builds the query string from every setting that differs from its default, so a fully
        /// default control yields an empty string. The defaults here must match
        /// HandleBarcodeRequest's fallbacks, because an omitted key is read back as that fallback.
        /// For example, only Barcode 'ABC' and Dpi 300 give '&amp;Barcode=ABC&amp;Dpi=300'.
        /// </summary>
        private string GetHandlerRequestString()
        {
            string request = "";
            AppendToRequestIfValueHasChanged<string>("Barcode", this.Barcode, "123456789012", ref request);
            AppendToRequestIfValueHasChanged<string>("BottomText", this.BottomText, "", ref request);
            AppendToRequestIfValueHasChanged<string>("TopText", this.TopText, "", ref request);
            AppendToRequestIfValueHasChanged<Symbology>("Symbology", this.Symbology, Symbology.Code128, ref request);
            AppendToRequestIfValueHasChanged<Unit>("BorderWidth", this.BorderWidth, DefaultOptions.MarginWidth, ref request);
            AppendToRequestIfValueHasChanged<Unit>("BarcodeHeight", this.BarcodeHeight, DefaultOptions.DefaultHeight, ref request);
            AppendToRequestIfValueHasChanged<Unit>("XDimension", this.XDimension, DefaultOptions.NarrowBarWidth, ref request);
            AppendToRequestIfValueHasChanged<Thickness>("Margin", this.Margin, DefaultOptions.Margin, ref request);
            AppendToRequestIfValueHasChanged<Thickness>("Padding", this.Padding, DefaultOptions.Padding, ref request);
            AppendToRequestIfValueHasChanged<Thickness>("QuietZone", this.QuietZone, DefaultOptions.QuietZone, ref request);
            AppendToRequestIfValueHasChanged<int>("Dpi", this.Dpi, 96, ref request);
            // Colors and fonts are compared as values but sent as converter strings, which
            // GetColorFromString and GetFontFromString parse back.
            AppendToRequestIfValueHasChanged<Color>("BackColor", this.BackColor, DefaultOptions.DefaultBackColor, GetColorString(this.BackColor), ref request);
            AppendToRequestIfValueHasChanged<Color>("BarcodeColor", this.BarcodeColor, DefaultOptions.DefaultForeColor, GetColorString(this.BarcodeColor), ref request);
            AppendToRequestIfValueHasChanged<Color>("BorderColor", this.BorderColor, DefaultOptions.BorderColor, GetColorString(this.BorderColor), ref request);
            AppendToRequestIfValueHasChanged<Color>("BarcodeTextColor", this.BarcodeTextColor, DefaultOptions.BarcodeTextColor, GetColorString(this.BarcodeTextColor), ref request);
            AppendToRequestIfValueHasChanged<Color>("BottomTextColor", this.BottomTextColor, DefaultOptions.BottomTextColor, GetColorString(this.BottomTextColor), ref request);
            AppendToRequestIfValueHasChanged<Color>("TopTextColor", this.TopTextColor, DefaultOptions.TopTextColor, GetColorString(this.TopTextColor), ref request);
            AppendToRequestIfValueHasChanged<Font>("BarcodeTextFont", this.BarcodeTextFont, DefaultOptions.BarcodeTextFont, GetFontString(this.BarcodeTextFont), ref request);
            AppendToRequestIfValueHasChanged<Font>("BottomTextFont", this.BottomTextFont, DefaultOptions.BottomTextFont, GetFontString(this.BottomTextFont), ref request);
            AppendToRequestIfValueHasChanged<Font>("TopTextFont", this.TopTextFont, DefaultOptions.TopTextFont, GetFontString(this.TopTextFont), ref request);
            AppendToRequestIfValueHasChanged<BarcodeTextPosition>("BarcodeTextPosition", this.BarcodeTextPosition, BarcodeTextPosition.BottomCenter, ref request);
            AppendToRequestIfValueHasChanged<HorizontalAlignment>("BottomTextAlignment", this.BottomTextAlignment, HorizontalAlignment.Center, ref request);
            AppendToRequestIfValueHasChanged<HorizontalAlignment>("TopTextAlignment", this.TopTextAlignment, HorizontalAlignment.Center, ref request);
            AppendToRequestIfValueHasChanged<bool>("BarcodeTextVisible", this.BarcodeTextVisible, true, ref request);
            AppendToRequestIfValueHasChanged<ImageFileFormat>("ImageFileFormat", this.ImageFileFormat, ImageFileFormat.Gif, ref request);
            AppendToRequestIfValueHasChanged<RotateDegrees>("Rotate", Rotate, RotateDegrees.None, ref request);
            AppendToRequestIfValueHasChanged<System.Drawing.Drawing2D.DashStyle>("BorderDashStyle", BorderDashStyle, System.Drawing.Drawing2D.DashStyle.Solid, ref request);
            AppendToRequestIfValueHasChanged<Code128Subset>("Code128Subset", this.Code128Subset, Code128Subset.Auto, ref request);
            AppendToRequestIfValueHasChanged<Gs1TextFormat>("Gs1TextFormat", this.Gs1TextFormat, Gs1TextFormat.Parentheses, ref request);

	        // Option objects are compared through their converter strings, not by instance. A
	        // distinct object holding default settings is therefore omitted.
	        CodabarOptionsConverter codabarConverter = new CodabarOptionsConverter();
	        AppendToRequestIfValueHasChanged<string>("CodabarOptions", 
      	              codabarConverter.ConvertToString(this.CodabarOptions), 
            	      codabarConverter.ConvertToString(DefaultOptions.CodabarDefaults), 
                  ref request);
          
          Code11OptionsConverter code11Converter = new Code11OptionsConverter();
          AppendToRequestIfValueHasChanged<string>("Code11Options",
                      code11Converter.ConvertToString(this.Code11Options),
                      code11Converter.ConvertToString(DefaultOptions.Code11Defaults),
                  ref request);

          Code39OptionsConverter code39Converter = new Code39OptionsConverter();
	        AppendToRequestIfValueHasChanged<string>("Code39Options", 
      	              code39Converter.ConvertToString(this.Code39Options), 
            	      code39Converter.ConvertToString(DefaultOptions.Code39Defaults), 
                  ref request);
	      
          Interleaved2Of5OptionsConverter i2of5Converter = new Interleaved2Of5OptionsConverter();
	        AppendToRequestIfValueHasChanged<string>("Interleaved2Of5Options", 
      	              i2of5Converter.ConvertToString(this.Interleaved2Of5Options), 
            	      i2of5Converter.ConvertToString(DefaultOptions.Interleaved2Of5Defaults), 
                  ref request);
         
          MsiPlesseyOptionsConverter msiConverter = new MsiPlesseyOptionsConverter();
	        AppendToRequestIfValueHasChanged<string>("MsiPlesseyOptions", 
      	              msiConverter.ConvertToString(this.MsiPlesseyOptions), 
            	      msiConverter.ConvertToString(DefaultOptions.MsiPlesseyDefaults), 
                  ref request);
         
          Standard2Of5OptionsConverter standardConverter = new Standard2Of5OptionsConverter();
	        AppendToRequestIfValueHasChanged<string>("Standard2Of5Options", 
      	              standardConverter.ConvertToString(this.Standard2Of5Options), 
            	      standardConverter.ConvertToString(DefaultOptions.Standard2Of5Defaults), 
                  ref request);
 
          return request;
        }

        /// <summary>
        /// Uses ToString for the wire form. Enums give their names, which GetEnumValueFromString
        /// parses back case-insensitively, and a pixel Unit gives a form such as '96px' for
        /// Unit.Parse.
        /// </summary>
        private void AppendToRequestIfValueHasChanged<T>(string fieldName, T propertyValue, T defaultValue, ref string appendTo)
        {
            this.AppendToRequestIfValueHasChanged<T>(fieldName, propertyValue, defaultValue, propertyValue.ToString(), ref appendTo);
        }

        private void AppendToRequestIfValueHasChanged<T>(string fieldName, T propertyValue, T defaultValue, string propertyValueToString, ref string appendTo)
        {
            // Uses the type's default equality, so a value equal to its default adds nothing.
            // Otherwise it appends '&name=value' with the value URL-encoded, and the query string
            // collection decodes it on the other side.
            if (!EqualityComparer<T>.Default.Equals(propertyValue, defaultValue))
            {
                appendTo += "&" + fieldName + "=" + System.Web.HttpUtility.UrlEncode(propertyValueToString);
            }
        }

        /// <summary>
        /// Produces the FontConverter text that GetFontFromString parses back on the handler side.
        /// </summary>
        private string GetFontString(Font f)
        {
            FontConverter fontCvt = new FontConverter();
            return fontCvt.ConvertToString(f);
        }

        /// <summary>
        /// Produces the WebColorConverter text that GetColorFromString parses back.
        /// </summary>
        private string GetColorString(Color c)
        {
            WebColorConverter colorCvt = new WebColorConverter();
            return colorCvt.ConvertToString(c);
        }

        /// <summary>
        /// Returns null for empty input as well as for unparseable input, so the caller's ??
        /// operator supplies the default.
        /// </summary>
        private Color? GetColorFromString(string cString)
        {
            if (string.IsNullOrEmpty(cString))
                return null;

            WebColorConverter colorCvt = new WebColorConverter();
            try
            {
                object o = colorCvt.ConvertFromString(cString);
                return (o != null ? (Color)o : (Color?)null);
            }
            catch (Exception)
            {
                //Invalid Color Given, return null & let default take place
                return null;
            }
        }

        /// <summary>
        /// Same contract as GetColorFromString: null for empty or unparseable text, so the caller
        /// falls back to the default font.
        /// </summary>
        private Font GetFontFromString(string fString)
        {
            if (string.IsNullOrEmpty(fString))
                return null;

            FontConverter fontCvt = new FontConverter();
            try
            {
                object o = fontCvt.ConvertFromString(fString);
                return (o != null ? (Font)o : null);
            }
            catch (Exception)
            {
                //Invalid Font Given, return null & let default take place
                return null;
            }
        }

        #endregion

        #region Barcode Renderer

        /// <summary>
        /// Serves the image only when the query string has a non-empty Barcode. Otherwise it
        /// returns and normal page rendering continues. Every setting is overwritten, with absent
        /// keys reset to the same defaults GetHandlerRequestString leaves out.
        /// </summary>
        private void HandleBarcodeRequest()
        {
            if (this.Context == null || string.IsNullOrEmpty(this.Context.Request.QueryString["Barcode"]))
            {
                return;
            }

            //binary barcode request
            NameValueCollection qs = this.Context.Request.QueryString;

            this.Barcode = qs["Barcode"] != null ? qs["Barcode"] : "123456789012";
            this.BottomText = qs["BottomText"] != null ? qs["BottomText"] : "";
            this.TopText = qs["TopText"] != null ? qs["TopText"] : "";

            // Malformed enum, Unit, Dpi or boolean text throws here. Colors, fonts and option
            // strings fall back to their defaults instead.
            this.Symbology = GetEnumValueFromString<Symbology>(qs["Symbology"], Symbology.Code128);
            this.BorderWidth = qs["BorderWidth"] != null ? Unit.Parse(qs["BorderWidth"]) : DefaultOptions.MarginWidth;
            this.BarcodeHeight = qs["BarcodeHeight"] != null ? Unit.Parse(qs["BarcodeHeight"]) : DefaultOptions.DefaultHeight;
            this.XDimension = qs["XDimension"] != null ? Unit.Parse(qs["XDimension"]) : DefaultOptions.NarrowBarWidth;

            ThicknessConverter thickConverter = new ThicknessConverter();
            // Thickness strings are parsed with the invariant culture; an absent key gives a new
            // Thickness built from the default.
            this.Margin = (qs["Margin"] != null ? (Thickness)thickConverter.ConvertFromInvariantString(qs["Margin"]) : new Thickness(DefaultOptions.Margin));
            this.Padding = (qs["Padding"] != null ? (Thickness)thickConverter.ConvertFromInvariantString(qs["Padding"]) : new Thickness(DefaultOptions.Padding));
            this.QuietZone = qs["QuietZone"] != null ? (Thickness)thickConverter.ConvertFromInvariantString(qs["QuietZone"])
                                               : new Thickness(DefaultOptions.QuietZone);

            this.Dpi = (qs["Dpi"] != null ? System.Convert.ToInt32(qs["Dpi"]) : 96);

            // Each color is read through GetColorFromString, so a missing or unreadable value
            // becomes the matching DefaultOptions color.
            this.BackColor = GetColorFromString(qs["BackColor"]) ?? DefaultOptions.DefaultBackColor;
            this.BarcodeColor = GetColorFromString(qs["BarcodeColor"]) ?? DefaultOptions.DefaultForeColor;
            this.BorderColor = GetColorFromString(qs["BorderColor"]) ?? DefaultOptions.BorderColor;
            this.BarcodeTextColor = GetColorFromString(qs["BarcodeTextColor"]) ?? DefaultOptions.BarcodeTextColor;
            this.TopTextColor = GetColorFromString(qs["TopTextColor"]) ?? DefaultOptions.TopTextColor;
            this.BottomTextColor = GetColorFromString(qs["BottomTextColor"]) ?? DefaultOptions.BottomTextColor;

            this.BarcodeTextFont = GetFontFromString(qs["BarcodeTextFont"]) ?? DefaultOptions.BarcodeTextFont;
            this.BottomTextFont = GetFontFromString(qs["BottomTextFont"]) ?? DefaultOptions.BottomTextFont;
            this.TopTextFont = GetFontFromString(qs["TopTextFont"]) ?? DefaultOptions.TopTextFont;

            this.BarcodeTextPosition = GetEnumValueFromString<BarcodeTextPosition>(qs["BarcodeTextPosition"], BarcodeTextPosition.BottomCenter);
            this.BottomTextAlignment = GetEnumValueFromString<HorizontalAlignment>(qs["BottomTextAlignment"], HorizontalAlignment.Center);
            this.TopTextAlignment = GetEnumValueFromString<HorizontalAlignment>(qs["TopTextAlignment"], HorizontalAlignment.Center);
            this.BarcodeTextVisible = qs["BarcodeTextVisible"] != null ? System.Convert.ToBoolean(qs["BarcodeTextVisible"]) : true;

            this.ImageFileFormat = GetEnumValueFromString<ImageFileFormat>(qs["ImageFileFormat"], ImageFileFormat.Gif);
            this.Rotate = GetEnumValueFromString<RotateDegrees>(qs["Rotate"], RotateDegrees.None);
            this.BorderDashStyle = GetEnumValueFromString<System.Drawing.Drawing2D.DashStyle>(qs["BorderDashStyle"], System.Drawing.Drawing2D.DashStyle.Solid);
            this.Code128Subset = GetEnumValueFromString<Code128Subset>(qs["Code128Subset"], Code128Subset.Auto);
            this.Gs1TextFormat = GetEnumValueFromString<Gs1TextFormat>(qs["Gs1TextFormat"], Gs1TextFormat.Parentheses);

            // Option objects come back through their registered TypeConverters, and an empty or
            // unconvertible value becomes the matching default object.
            this.CodabarOptions = GetPropertyValueFromString<CodabarOptions>(qs["CodabarOptions"], DefaultOptions.CodabarDefaults);
            this.Code11Options = GetPropertyValueFromString<Code11Options>(qs["Code11Options"], DefaultOptions.Code11Defaults);
            this.Code39Options = GetPropertyValueFromString<Code39Options>(qs["Code39Options"], DefaultOptions.Code39Defaults);
            this.Interleaved2Of5Options = GetPropertyValueFromString<Interleaved2Of5Options>(qs["Interleaved2Of5Options"],
                                                                                           DefaultOptions.Interleaved2Of5Defaults);
            this.Standard2Of5Options = GetPropertyValueFromString<Standard2Of5Options>(qs["Standard2Of5Options"],
                                                                                   DefaultOptions.Standard2Of5Defaults);
            this.MsiPlesseyOptions = GetPropertyValueFromString<MsiPlesseyOptions>(qs["MsiPlesseyOptions"], DefaultOptions.MsiPlesseyDefaults);

            this.Standard2Of5Options = GetPropertyValueFromString<Standard2Of5Options>(qs["Standard2Of5Options"],
                                                                                   DefaultOptions.Standard2Of5Defaults);

            // The rebuild has to come after all the assignments above, so the image uses this
            // request's settings.
            EnsureBarcodeIsValid();
            MemoryStream stream = _drawing.RenderImage();
            // The image bytes are written before the content type is set and the response is
            // ended; Response.End stops any further page processing.
            stream.WriteTo(this.Context.Response.OutputStream);

            this.Context.Response.ContentType = GetContentFromImageFileFormat();
            this.Context.Response.End();
        }

        /// <summary>
        /// A null string means the key was absent and gives the default. Anything else is parsed
        /// case-insensitively, and Enum.Parse throws ArgumentException for unknown names.
        /// </summary>
        private T GetEnumValueFromString<T>(string enumString, T defaultValue)
        {
            if (enumString == null)
                return defaultValue;
            return (T)Enum.Parse(typeof(T), enumString, true);
        }

        /// <summary>
        /// Looks up the converter from the default value's runtime type. Empty input returns the
        /// default, and so does any conversion failure, by catching the exception.
        /// </summary>
        private T GetPropertyValueFromString<T>(string propertyString, T defaultValue)
        {
	        if (string.IsNullOrEmpty(propertyString))
            return defaultValue;

	        TypeConverter converter = TypeDescriptor.GetConverter(defaultValue.GetType());

	        try
	        {
		        return (T)converter.ConvertFromInvariantString(propertyString);
	        }
	        catch (System.Exception)
	        {
		        return defaultValue;
	        }
        }
        #endregion

        #region Ensure Barcode Is Valid

        /// <summary>
        /// Replaces _drawing with a new BarcodeImage built from the current settings. It performs
        /// no check itself; callers read validity afterwards from _drawing.IsBarcodeValid.
        /// </summary>
        private void EnsureBarcodeIsValid()
        {
            _drawing = new BarcodeConfiguration.BarcodeImage(this);
        }

        /// <summary>
        /// Uses the computed size when the settings produce a valid barcode, otherwise the image's
        /// default size. The img URL always carries the fixed sample barcode, Code128 and Dpi 300,
        /// whatever the control's actual settings are.
        /// </summary>
        private void RenderDesignTimePlaceHolder(HtmlTextWriter writer)
        {
            EnsureBarcodeIsValid();

            //display barcode img in design-mode instead of broken img
            float w;
            float h;

            if (_drawing.IsBarcodeValid)
            {
                w = (float)Width.Value;
                h = (float)Height.Value;
            }
            else
            {
                w = _drawing.DefaultWidth;
                h = _drawing.DefaultHeight;
            }
            writer.Write("<img src='RenlaLia.axd?Barcode=123456789012&Dpi=300" +
                                       "&Symbology=Code128" +
                                       "&Width=" + w + "px&Height=" + h + "px' border='0' />");
        }

        /// <summary>
        /// After the base restores ViewState, this re-parses the flattened strings into the
        /// sub-objects. Going through the getters creates any missing objects, so they all exist
        /// after a postback. Each parser receives whatever string is stored, which is null when
        /// nothing was saved.
        /// </summary>
        protected override void LoadViewState(object savedState)
        {
            base.LoadViewState(savedState);

            this.Margin.ParseValues((string)this.ViewState["Margin"]);
            this.Padding.ParseValues((string)this.ViewState["Padding"]);
            this.QuietZone.ParseValues((string)this.ViewState["QuietZone"]);

            this.CodabarOptions.DeserializeOptions((string)this.ViewState["CodabarOptions"]);
            this.Code11Options.ParseSettings((string)this.ViewState["Code11Options"]);
            this.Code39Options.ParseSettings((string)this.ViewState["Code39Options"]);
            this.Interleaved2Of5Options.Deserialize((string)this.ViewState["Interleaved2Of5Options"]);
            this.MsiPlesseyOptions.ParseSettings((string)this.ViewState["MsiPlesseyOptions"]);
            this.Standard2Of5Options.ApplySettingsString((string)this.ViewState["Standard2Of5Options"]);
        }


        /// <summary>
        /// Flattens each created sub-object into view state just before the base serializes it. An
        /// entry is written only when its string differs, because writing to a tracked state bag
        /// marks the entry dirty and adds it to the saved state. Null fields are skipped entirely.
        /// </summary>
        protected override object SaveViewState()
        {
            //save changed sub property objects
            string s = null;
            if (_codabarOptions != null)
            {
                s = this.CodabarOptions.SerializeOptions();
                if (!s.Equals((string)this.ViewState["CodabarOptions"]))
                {
                    this.ViewState["CodabarOptions"] = s;
                }
            }

            if (_code11Options != null)
            {
                s = this.Code11Options.ToSettingsString();
                if (!s.Equals((string)this.ViewState["Code11Options"]))
                {
                    this.ViewState["Code11Options"] = s;
                }
            }

            if (_code39Options != null)
            {
                s = this.Code39Options.ToSettingsString();
                if (!s.Equals((string)this.ViewState["Code39Options"]))
                {
                    this.ViewState["Code39Options"] = s;
                }
            }

            if (_interleaved2of5Options != null)
            {
                s = this.Interleaved2Of5Options.Serialize();
                if (!s.Equals((string)this.ViewState["Interleaved2Of5Options"]))
                {
                    this.ViewState["Interleaved2Of5Options"] = s;
                }
            }

            if (_msiPlesseyOptions != null)
            {
                s = this.MsiPlesseyOptions.ToSettingsString();
                if (!s.Equals((string)this.ViewState["MsiPlesseyOptions"]))
                {
                    this.ViewState["MsiPlesseyOptions"] = s;
                }
            }

            if (_standard2of5Options != null)
            {
                s = this.Standard2Of5Options.ToSettingsString();
                if (!s.Equals((string)this.ViewState["Standard2Of5Options"]))
                {
                    this.ViewState["Standard2Of5Options"] = s;
                }
            }

            if (_margin != null)
            {
                s = this.Margin.FormatValues();
                if (!s.Equals((string)this.ViewState["Margin"]))
                {
                    this.ViewState["Margin"] = s;
                }
            }

            if (_padding != null)
            {
                s = this.Padding.FormatValues();
                if (!s.Equals((string)this.ViewState["Padding"]))
                {
                    this.ViewState["Padding"] = s;
                }
            }

            if (_quietZone != null)
            {
                s = this.QuietZone.FormatValues();
                if (!s.Equals((string)this.ViewState["QuietZone"]))
                {
                    this.ViewState["QuietZone"] = s;
                }
            }

            return base.SaveViewState();
        }

        /// <summary>
        /// Writes the current strings before tracking starts, so values set declaratively become
        /// the baseline. They are saved only if SaveViewState later finds a difference.
        /// </summary>
        protected override void TrackViewState()
        {
            //save changed sub property objects
            if (_codabarOptions != null)
            {
                this.ViewState["CodabarOptions"] = this.CodabarOptions.SerializeOptions();
            }

            if (_code11Options != null)
            {
                this.ViewState["Code11Options"] = this.Code11Options.ToSettingsString();
            }

            if (_code39Options != null)
            {
                this.ViewState["Code39Options"] = this.Code39Options.ToSettingsString();
            }

            if (_interleaved2of5Options != null)
            {
                this.ViewState["Interleaved2Of5Options"] = this.Interleaved2Of5Options.Serialize();
            }

            if (_msiPlesseyOptions != null)
            {
                this.ViewState["MsiPlesseyOptions"] = this.MsiPlesseyOptions.ToSettingsString();
            }

            if (_standard2of5Options != null)
            {
                this.ViewState["Standard2Of5Options"] = this.Standard2Of5Options.ToSettingsString();
            }

            if (_margin != null)
            {
                this.ViewState["Margin"] = this.Margin.FormatValues();
            }

            if (_padding != null)
            {
                this.ViewState["Padding"] = this.Padding.FormatValues();
            }

            if (_quietZone != null)
            {
                this.ViewState["QuietZone"] = this.QuietZone.FormatValues();
            }

            // The base call has to come after the writes above. Tracking first would mark these
            // baseline strings dirty and persist them on every request.
            base.TrackViewState();
        }
        #endregion
    }
}
