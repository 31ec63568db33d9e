/*
 * Checks the IdxResCS XML reader through the sample row type. Each DataNNN element becomes one row
 * list labelled with its element name, values are parsed into the type of the field they name, and
 * indexed elements such as IntArray[2:2] set one array slot and grow the array as needed. An
 * element with no matching field does not stop parsing, and loading an absent resource path
 * throws.
 */
using System;
using System.Text;
using IdxResCS;
using Xunit;

public class ReaderTests
{
	static File<IdxRes_Sample> Read(string xml) { return new File<IdxRes_Sample>(Encoding.UTF8.GetBytes(xml)); }

	[Fact]
	public void ScalarsKeepTheirTypeAndEachListIsARow()
	{
		File<IdxRes_Sample> file = Read(@"<?xml version=""1.0""?>
<IdxRes_Sample>
  <!-- two rows -->
  <Data000><Item>
    <Int>-12</Int><Float>2.5</Float><Bool>true</Bool><String>a &amp; b</String>
  </Item></Data000>
  <Data001><Item>
    <String>""1234""</String><Unknown>1</Unknown>
  </Item></Data001>
</IdxRes_Sample>");
		Assert.Equal(2, file.Count);
		Assert.Equal("Data000", file[0].dataLabel);
		IdxRes_Sample row = file[0][0];
		Assert.Equal(-12, row.Int);
		Assert.Equal(2.5f, row.Float);
		Assert.True(row.Bool);
		Assert.Equal("a & b", row.String);
		// Quotes around a string value are stripped, so the quoted 1234 reads as 1234.
		Assert.Equal("1234", file[1][0].String);
		Assert.Contains("Int = -12", file.GetDumpString());
	}

	[Fact]
	public void ArrayElementsFillOnlyTheArrayOfTheirTypeAndGrowIt()
	{
		File<IdxRes_Sample> file = Read(@"<IdxRes_Sample><Data000><Item>
  <IntArray[0:0]>1000</IntArray[0:0]>
  <IntArray[2:2]>300</IntArray[2:2]>
  <FloatArray[1:1]>0.5</FloatArray[1:1]>
  <FloatArray[0:0]>2</FloatArray[0:0]>
  <BoolArray[0:0]>true</BoolArray[0:0]>
</Item></Data000></IdxRes_Sample>");
		IdxRes_Sample row = file[0][0];
		// Unset slots keep their default: writing indices 0 and 2 gives length 3 with 0 in slot 1.
		Assert.Equal(new[] { 1000, 0, 300 }, row.IntArray);
		Assert.Equal(new[] { 2f, 0.5f }, row.FloatArray);
		Assert.Equal(new[] { true }, row.BoolArray);
	}

	[Fact]
	public void AMissingFileThrows()
	{
		// The reader dereferences the missing resource, so the failure surfaces as a
		// NullReferenceException.
		Assert.Throws<NullReferenceException>(() => new File<IdxRes_Sample>("IdxRes/IdxRes_Missing"));
	}
}
