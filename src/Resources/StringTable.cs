// Stand-in for the code's hidden string table, which is not part of this project. GetString
// returns a stable opaque token for each number ("st" followed by the number), never the real
// text; nothing here decodes or holds the hidden strings.
namespace LanraVex.Modules.LanraVexGallery.Resources
{
    public static class StringTable
    {
        public static string GetString(int n)
        {
            return "st" + n;
        }
    }
}
