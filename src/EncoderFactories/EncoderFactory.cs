/*
 * Maps a Symbology value to a newly built renderer that receives the given image in its
 * constructor. The renderer is returned as the BarcodeRenderer base type, so callers can draw
 * without knowing the concrete class. Each call creates a new object.
 */
namespace EncoderFactories
{
    using App.Barcodes;
    using BarcodeRendering;
    using RenlaLia.Web;
    using Barcodes.Ean13;
    using Barcodes.Ean8;
    using Barcodes.MsiPlessey;
    using Barcodes.Standard2Of5;
    using Barcodes.UpcE;
    using CodabarRendering;
    using Code11Barcode;
    using Code39BarcodeGeneration;
    using EanUpcBarcodes;
    using Gs1Barcode;
    using Interleaved2Of5Rendering;
    using LicenseKeys;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using WordChecksum;

    internal static class EncoderFactory
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BarcodeRenderer CreateEncoder(
            Symbology symbology,
            BarcodeConfiguration.BarcodeImage image)
        {
            // Fourteen enum members have a case here. A member added to Symbology without a case
            // falls through to the throwing default.
            switch (symbology)
            {
                case Symbology.Code39:
                    return new Code39Barcode(image);
                case Symbology.Code39Extended:
                    return new ChecksumRound(image);
                case Symbology.Codabar:
                    return new CodabarRenderer(image);
                case Symbology.Code11:
                    return new Code11Generator(image);
                case Symbology.MsiPlessey:
                    return new MsiPlesseyGenerator(image);
                case Symbology.Interleaved2Of5:
                    return new Interleaved2Of5Renderer(image);
                case Symbology.Standard2Of5:
                    return new Standard2Of5Generator(image);
                case Symbology.Code93:
                    return new ProductKeyGenerator(image);
                case Symbology.Code128:
                    return new Code128Encoder(image);
                case Symbology.Gs1128:
                    return new Gs1TextBarcode(image);
                case Symbology.UpcA:
                    return new Ean13AddOnBarcode(image);
                case Symbology.UpcE:
                    return new UpcEAddOnBarcode(image);
                case Symbology.Ean13:
                    return new Ean13Barcode(image);
                case Symbology.Ean8:
                    return new Ean8Barcode(image);
                // Also reached by any integer cast to Symbology that matches none of the cases.
                // The exception message comes from the resource table.
                default:
                    throw new InvalidEnumArgumentException(ResourceStrings.StringTable.GetString(0));
            }
        }
    }
}
