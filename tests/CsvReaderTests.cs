/*
 * Exercises CsvReader's text parsing: splitting rows, dropping comment and empty-head rows, and
 * turning fields into ints, int grids, ranges and floats.
 */
using System.Collections;
using System.Globalization;
using Xunit;

public class CsvReaderTests
{
	[Fact]
	public void QuotedItemsCommentAndEmptyHeadRows()
	{
		ArrayList rows = null;
		// Both \r\n and \n end a row. The spaces around "b,c" are dropped, the comma inside the
		// quotes stays, and doubled quotes become one. DeleteComment then drops the ;comment row,
		// and DeleteHeadNull drops the row whose first item is empty.
		CsvReader.NewArray("a, \"b,c\" ,\"say \"\"hi\"\"\"\r\n;comment,x\n,no head\nd\n", ref rows);
		CsvReader.DeleteComment(ref rows);
		CsvReader.DeleteHeadNull(ref rows);
		Assert.Equal(2, rows.Count);
		Assert.Equal(new object[] { "a", "b,c", "say \"hi\"" }, ((ArrayList)rows[0]).ToArray());
		Assert.Equal(new object[] { "d" }, ((ArrayList)rows[1]).ToArray());
	}

	[Fact]
	public void IntsInts2AndIntSplit()
	{
		Assert.Equal(new[] { 1, 2, 3 }, CsvReader.Ints("1,2,3"));
		Assert.Empty(CsvReader.Ints(""));
		Assert.Equal(new[,] { { 1, 2 }, { 3, 4 } }, CsvReader.Ints2("\"1,2\",\"3,4\""));
		Assert.Equal(0, CsvReader.Int(""));
		int min = 1, max = 1;
		CsvReader.IntSplit(ref min, ref max, "9");
		Assert.Equal(1, max);
		CsvReader.IntSplit(ref min, ref max, "3-7");
		Assert.Equal(3, min);
		Assert.Equal(7, max);
	}

	[Fact]
	public void FloatReadsAPointWhateverTheCulture()
	{
		var culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try { Assert.Equal(0.5f, CsvReader.Float("0.5")); }
		finally { CultureInfo.CurrentCulture = culture; }
	}
}
