/*
 * Checks that MD.Init loads the item catalogue, and that data written by GD.Save comes back from
 * GD.Load after Play.Restart. The assembly attribute runs the tests one at a time, since they
 * share static state such as MD, GD and PlayerPrefs.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DataTests {
	[Fact]
	public void MasterDataReadsTheCatalogue() {
		MD.Init();
		Assert.Equal(new[] { "horn001", "horn002", "horn003" }, System.Array.ConvertAll(MD.horns, i => i.name));
		Assert.Equal(6, MD.suits.Length);
		Assert.Equal(3, MD.tails.Length);
		Assert.Equal(3, MD.hoofs.Length);
		ItemGear horn = (ItemGear)MD.GetItem("horn002", MD.horns);
		Assert.Equal(300, horn.price);
		Assert.Equal(2f, horn.speed);
		Assert.Equal("Horn02", horn.mesh);
		Assert.Equal(new[] { "001_Chilli", "002_Food", "003_Sandglass" }, System.Array.ConvertAll(MD.tools, i => i.name));
		Assert.IsType<ItemTool>(MD.tools[1]);
		Assert.Null(MD.GetItem("horn009", MD.horns));
	}

	[Fact]
	public void SavedGameDataComesBack() {
		Play.Start("scnRecord");
		GD.Load();
		GD.nMoney = 1234;
		GD.buyedItems["horn002"] = "1";
		GD.gear.SetOldHorn("horn002");
		GD.bMagicTimer = true;
		GD.bTapMode = false;
		GD.nChillis = 7;
		GD.nBestScore = 88;
		GD.Save();

		Play.Restart("scnRecord");
		GD.Load();

		Assert.Equal(1234, GD.nMoney);
		Assert.True(GD.buyedItems.ContainsKey("horn002"));
		// suit001 must be owned after the reload, though the test never adds it.
		Assert.True(GD.buyedItems.ContainsKey("suit001"));
		Assert.Equal("horn002", GD.gear.GetHorn());
		// horn002 has speed 2 in the catalogue; worn, it gives a rate of 1.02 to three places.
		Assert.Equal(1.02f, GD.gear.GetSpeedRate(), 3);
		Assert.True(GD.bMagicTimer);
		Assert.False(GD.bTapMode);
		Assert.Equal(7, GD.nChillis);
		Assert.Equal(88, GD.nBestScore);
	}
}
