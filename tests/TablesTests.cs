/*
 * Downloads the server's table and checks that it arrives as the server's compact JSON. The table
 * and its signature then go to TBTable: a matching pair replaces TBTable.Info, while an edited
 * table leaves the previous Info in place.
 */
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class TablesTests
{
	public TablesTests() { Harness.Reset(); }

	private static void Download(out string table, out string signature)
	{
		S3TableDownload download = new S3TableDownload(RequestQueue.Instance);
		Assert.True(Harness.Finish(download.Execute("A")));
		Assert.True(download.WasSuccessful());
		download.GetResult(out table, out signature);
	}

	[Fact]
	public void DownloadedTableIsDecompressedVerifiedAndLoaded()
	{
		string table, signature;
		Download(out table, out signature);
		Assert.Equal(Harness.Server.State.Table.ToString(Formatting.None), table);

		SchemaTBTable before = TBTable.Info;
		Assert.True(Harness.Finish(TBTable.Instance.UpdateVersion("1", table, signature)));
		Assert.NotSame(before, TBTable.Info);
		Assert.Equal((string)Harness.Server.State.Table["Constants"]["spreadsheetVersion"], TBTable.Instance.GetVersion());
		Assert.Equal(20, TBTable.Info.Constants.bookmarksLimit);
	}

	[Fact]
	public void TableWhoseSignatureDoesNotMatchIsRejected()
	{
		string table, signature;
		Download(out table, out signature);
		SchemaTBTable before = TBTable.Info;

		// The replacement matches only because the table is compact JSON with no spaces. The
		// update still finishes true, so the rejection shows only in Info staying the same object.
		Assert.True(Harness.Finish(TBTable.Instance.UpdateVersion("1", table.Replace("\"bookmarksLimit\":20", "\"bookmarksLimit\":99"), signature)));
		Assert.Same(before, TBTable.Info);
	}
}
