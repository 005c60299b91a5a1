// Stand-in for the product's hidden string table. The product keeps its own strings out of the
// reader's sight; they are not decoded or written here, so every offset gives an empty string.
// The jobs that read their text from this table are listed as blocked in the project's jobs.
namespace ResourceStrings
{
    internal static class StringTable
    {
        public static string GetString(int offset)
        {
            return string.Empty;
        }

        public static string Get(int offset)
        {
            return string.Empty;
        }
    }
}
