using System.IO;
using System.Linq;
using static StringTable.ConstantsReader;

namespace BackEnd.Tests;

public class TextTests
{
    [Fact]
    public void TextHelpersComputeTheirResults()
    {
        // Both random-text members draw through the one generator, only from the given ranges.
        string s3 = TextUtilities.StringExtensions.RandomString(200, "b", ('a', 'c'), ('x', 'x'));
        Assert.Equal(200, s3.Length);
        Assert.True(s3.All(c => c == 'a' || c == 'c' || c == 'x'));
        Assert.Equal(new[] { 'a', 'c', 'x' }, s3.Distinct().OrderBy(c => c));
        Assert.Matches("^[A-Z2-9]{4}-[A-Z2-9]{4}-[A-Z2-9]{4}$", Utilities.Text.StringExtensions.RandomGroupedCode(12, '-'));
        Assert.Matches("^[A-Z2-9]{4}~[A-Z2-9]{4}$", TextUtilities.StringExtensions.RandomGroupedKey(8, '~'));
        Assert.Equal("b", TextUtilities.StringExtensions.SubstringBefore("b.c", "."));
        // A replacement that holds the search text is stepped over, and one that empties the end is
        // not searched past.
        Assert.Equal("a--b", TextUtilities.StringExtensions.ReplaceAll("a-b", "-", "--"));
        Assert.Equal("a ", TextUtilities.StringExtensions.ReplaceWholeWord("a cat", "cat", ""));
        // An empty replacement skips no match; an empty or all-underscore name gives empty text; a
        // replacement that holds the whole word is stepped over.
        Assert.Equal("ab", TextUtilities.StringExtensions.ReplaceAll("a--b", "-", ""));
        Assert.Equal(("", ""), (TextUtilities.StringExtensions.FromUnderscoredWords(""), TextUtilities.StringExtensions.FromUnderscoredWords("__")));
        Assert.Equal(("", ""), (Utilities.Text.StringExtensions.ToCamelCase(""), Utilities.Text.StringExtensions.ToCamelCase("__")));
        Assert.Equal("a big cat", TextUtilities.StringExtensions.ReplaceWholeWord("a cat", "cat", "big cat"));
        // 004's copy steps past a replacement that holds the word as a whole word.
        var whole = Task.Run(() => Utilities.Text.StringExtensions.ReplaceWholeWord("a cat, cat.", "cat", "big cat"));
        Assert.True(whole.Wait(10000));
        Assert.Equal("a big cat, big cat.", whole.Result);
        Assert.Equal("a<b", TextTransforms.TextHelper.ExtractValue("serialize}a&lt;b"));
        Assert.Null(TextTransforms.TextHelper.ExtractValue("&lt;x&gt;"));
        // Passes run in order: the newline placeholder becomes the one that the next passes yield too.
        Assert.Equal("a" + GetString(1802) + "b" + GetString(1802) + "c",
            LocalizedText.StringTable.DecodeText("a" + GetString(2054) + "b" + GetString(3168) + "c"));
    }

    [Fact]
    public void TextHelperEntriesActOnThePathAfterThePrefix()
    {
        string target = Path.Combine(LoggingTests.NewFolder(), "entry.txt");
        TextTransforms.TextHelper.ApplyEntry("serialize}" + target, "text");
        Assert.Equal("text", File.ReadAllText(target));
        TextTransforms.TextHelper.ProcessEntry("serialize}" + target);
        Assert.False(File.Exists(target));
    }
}
