/*
 * Tests two delimited-text readers, the one aliased Reader003 and DelimitedTextReader, on
 * splitting, quoting, trimming, joining a quoted field across lines handed in by a provider, and
 * refusing bad delimiters. The static import of ConstantsReader supplies GetString, which gives
 * the separator the second reader puts between joined lines.
 */
using static StringTable.ConstantsReader;
using Reader003 = App.Text.Parsing.DelimitedTextReader;

namespace BackEnd.Tests;

public class DelimitedTextTests
{
    [Fact]
    public void FieldsQuotesAndTrimming()
    {
        // The trailing comma yields a final empty field, and a quoted field keeps its inner comma
        // and spaces.
        Assert.Equal(new[] { "a", "b,c", " d ", "" }, new Reader003("a,'b,c',' d ',", ',', '\'').ReadAllFields());
        // With no quote character and the trim flag true, the spaces around each field are
        // dropped.
        Assert.Equal(new[] { "a", "b c", "d" }, new DelimitedTextReader(" a ;b c;  d", ';', null, true).ReadAll());
        // A null input gives null from ReadAll, not an empty array.
        Assert.Null(new DelimitedTextReader(null).ReadAll());
    }

    [Fact]
    public void QuotedFieldContinuesOnTheLinesTheProviderHandsIn()
    {
        var lines = new Queue<string>(new[] { "two", "three\",x" });
        // The opening quote is never closed on the first line, so the reader keeps taking lines
        // from the provider and joins them with "\n" until it finds the closing quote.
        var reader = new Reader003("\"one", ',', '"', false, () => lines.Dequeue());
        Assert.Equal(new[] { "one\ntwo\nthree", "x" }, reader.ReadAllFields());
        var reader004 = new DelimitedTextReader("|one", ',', '|', false, () => "two|");
        Assert.Equal("one" + GetString(2054) + "two", reader004.ReadNext());
        // A provider that runs dry, or none at all, fails instead of guessing the field's end.
        Assert.Throws<Exception>(() => new Reader003("\"one", ',', '"', false, () => null).ReadNextField());
        Assert.Throws<Exception>(() => new DelimitedTextReader("|one", ',', '|').ReadNext());
    }

    [Fact]
    public void InvalidDelimitersAreRefused()
    {
        // The separators '0' and 'x' are both refused, and '0' is refused even when it occurs in
        // the text.
        Assert.Throws<Reader003.DelimitedTextException>(() => new Reader003("a", '0'));
        Assert.Throws<DelimitedTextReader.InvalidSeparatorException>(() => new DelimitedTextReader("a", 'x'));
        Assert.Throws<DelimitedTextReader.InvalidSeparatorException>(() => new DelimitedTextReader("a0b", '0'));
        // A quote character equal to the separator is refused too.
        Assert.Throws<Exception>(() => new Reader003("a", ';', ';'));
    }
}
