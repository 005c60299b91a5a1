namespace App.Barcodes
{
    internal partial class Code128Encoder
    {
        /// <summary>
        /// The Code 128 code set that the automatic encoder is in
        /// </summary>
        private enum CodeSetMode
        {
            CodeA,
            CodeB,
            CodeC
        }
    }
}
