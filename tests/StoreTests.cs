/*
 * Tests the collectible store: switching its pages, buying with gems, choosing a mallet or a
 * background, and what a restart keeps. Own marks items as bought in a fresh save with the
 * tutorial already seen; the tests then call Fresh.Restart so the game starts from that save. In
 * the scene, a purchase goes through the confirm dialog. A bought item shows a preview instead of
 * its price.
 */
using UnityEngine;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// Writes the owned items into the progress data before the restart, so the game starts with
    /// them.
    /// </summary>
    static void Own(MALLETS mallet, BACKGROUNDS background)
    {
        Fresh.Start();
        PlayerPrefs.SetInt(GameManager.FIRSTTIMEPLAYING, 1);
        ProgressData.data.malletsBought[(int)mallet] = true;
        ProgressData.data.backgroundBought[(int)background] = true;
        ProgressData.SetDirty();
    }

    [Fact]
    public void TheStoreHidesTheMenuAndItsTogglesAndArrowsSwitchPages()
    {
        GameHost game = Fresh.Game();
        game.Command("click btnOpenCollectibleStore");
        string screen = game.Look();
        Assert.DoesNotContain("mainMenu", screen);
        Assert.Contains("txtStoreDescription: Toys", screen);
        // Matched with its indent: an unbought Flyswatter lists its price of 100, and the starting
        // Mallet shows its preview and tick.
        Assert.Contains("[Flyswatter]\n        txtPrice: 100", screen);
        Assert.Contains("[Mallet]\n        itemPreview <Mallet>\n        tick <tick>", screen);

        // The arrows and the page toggles both switch pages; Flyswatter is shown only on Toys, and
        // Marine only on Backgrounds.
        foreach ((string click, string page) in new[] { ("btnNextPage", "Backgrounds"), ("tglHammersPage", "Toys"), ("tglBackgroundsPage", "Backgrounds"), ("btnPreviousPage", "Toys") })
        {
            game.Command("click " + click);
            Assert.Equal(page, Fresh.Text("txtStoreDescription"));
            Assert.Equal(page == "Toys", Fresh.Shown("Flyswatter"));
            Assert.Equal(page != "Toys", Fresh.Shown("Marine"));
        }
        game.Command("click btnCloseStore");
        Assert.False(Fresh.Shown("Store"));
        Assert.True(Fresh.Shown("btnPlay"));
    }

    [Fact]
    public void BuyingTakesThePriceFromEveryCounterAndChoosesTheItemWhileTooFewGemsOpenTheGemStore()
    {
        Fresh.Start();
        ProgressData.AddGems(250);
        GameHost game = Fresh.Restart();
        MenuUI menu = GameObject.Find("Canvas").GetComponent<MenuUI>();
        game.Command("click btnOpenCollectibleStore");
        game.Command("click Flyswatter");
        Assert.Equal("100", Fresh.Text("txtGemsPrice"));
        // Cancel leaves the gems at 250 and the item unbought.
        game.Command("click btnCancel");
        Assert.Equal(250, ProgressData.Gems);
        Assert.True(Fresh.Shown("Flyswatter/txtPrice"));

        // 250 − 100 leaves 150, and the Lollipop then takes the rest down to 0. The counters in
        // the store, the menu, the end screen and the gem store must all show the same number.
        foreach ((string item, int left) in new[] { ("Flyswatter", 150), ("Lollipop", 0) })
        {
            game.Command("click " + item);
            game.Command("click btnBuy");
            Assert.All(new[] { Fresh.Text("txtStoreGems"), menu.txtTotalGems.text, menu.txtEndgameGems.text, menu.gemStore.txtGems.text }, t => Assert.Equal(left.ToString(), t));
            Assert.False(Fresh.Shown(item + "/txtPrice"));
            Assert.True(Fresh.Shown(item + "/itemPreview"));
            Assert.True(Fresh.Shown(item + "/tick"));
        }
        // Only the last item bought keeps the tick, so buying also chooses.
        Assert.False(Fresh.Shown("Flyswatter/tick"));
        Assert.False(Fresh.Shown("Mallet/tick"));

        // With 0 gems, clicking a priced item opens the gem store instead of the confirm dialog.
        game.Command("click Broom");
        Assert.True(Fresh.Shown("GemStore"));
        Assert.False(Fresh.Shown("confirmPurchaseDialog"));
    }

    [Fact]
    public void AChosenMalletSwingsWithItsOwnSounds()
    {
        Own(MALLETS.FRYINGPAN, BACKGROUNDS.DEFAULT);
        GameHost game = Fresh.Restart();
        game.Command("click btnOpenCollectibleStore");
        // Clicking an owned item chooses it without buying.
        game.Command("click FryingPan");
        Assert.True(Fresh.Shown("FryingPan/tick"));
        Assert.False(Fresh.Shown("Mallet/tick"));
        game.Command("click btnCloseStore");

        game.Command("click btnPlay");
        int hole = Fresh.UpHole(true);
        game.Command("tap " + hole);
        // The tap spawns the chosen mallet, and the hole then plays one of its hit sounds.
        Fresh.Until(() => Fresh.Shown("Hammer_FryingPan(Clone)"), 1);
        AudioSource sound = GameObject.Find("Hole" + hole).GetComponent<AudioSource>();
        Fresh.Until(() => sound.clip.name.StartsWith("FryingPan_Hit"), 1);
    }

    [Fact]
    public void AChosenBackgroundReplacesTheSceneBackgroundAndTheHolesDust()
    {
        Own(MALLETS.DEFAULT, BACKGROUNDS.WINTER);
        GameHost game = Fresh.Restart();
        game.Command("click btnOpenCollectibleStore");
        game.Command("click btnNextPage");
        game.Command("click Winter");
        // Choosing the background swaps both the scene background and the dust in Hole4.
        Assert.True(Fresh.Shown("Background_Winter(Clone)"));
        Assert.False(Fresh.Shown("Background_Classic(Clone)"));
        Assert.True(Fresh.Shown("Hole4/Dust_Winter(Clone)"));
        Assert.Null(GameObject.Find("Hole4").transform.Find("Dust_Classic(Clone)"));
    }

    [Fact]
    public void ARestartKeepsTheGemsTheItemsBoughtAndTheItemsChosen()
    {
        GameHost game = Fresh.Game();
        game.Command("click btnOpenGemStore");
        // The gems come from 41 clicks on the ad button; after buying the Flyswatter and Marine,
        // 10 must be left.
        for (int ad = 0; ad < 41; ad++)
            game.Command("click btnGainGems");
        game.Command("click btnCloseGemStore");
        game.Command("click btnOpenCollectibleStore");
        foreach (string click in new[] { "Flyswatter", "btnBuy", "btnNextPage", "Marine", "btnBuy" })
            game.Command("click " + click);

        // The restart must keep the gems, both purchases and the chosen items.
        game = Fresh.Restart();
        Assert.Equal("10", Fresh.Text("txtTotalGems"));
        Assert.True(Fresh.Shown("Background_Marine(Clone)"));
        game.Command("click btnOpenCollectibleStore");
        Assert.True(Fresh.Shown("Flyswatter/tick"));
        Assert.True(Fresh.Shown("Flyswatter/itemPreview"));
        Assert.False(Fresh.Shown("Lollipop/itemPreview"));
    }
}
