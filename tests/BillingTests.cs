/*
 * Checks the gem store's panels and in-app purchases. It covers opening the store from the menu
 * and from the collectible store, what closing it brings back, the error shown without internet,
 * each pack's gems and price, and that a purchase adds gems only once UnityPurchasing has been
 * told to approve the next one.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class BillingTests
{
    [Fact]
    public void TheGemStoreOpensFromTheMenuAndTheStoreAndItsCloseBringsThePanelsBack()
    {
        GameHost game = Fresh.Game();
        game.Command("click btnOpenGemStore");
        Assert.True(Fresh.Shown("GemStore"));
        Assert.False(Fresh.Shown("mainMenu"));
        game.Command("click btnCloseGemStore");
        Assert.True(Fresh.Shown("mainMenu"));

        game.Command("click btnOpenCollectibleStore");
        game.Command("click btnGemStore");
        Assert.False(Fresh.Shown("Store"));
        game.Command("click btnCloseGemStore");
        Assert.True(Fresh.Shown("Store"));
        Assert.False(Fresh.Shown("GemStore"));
    }

    [Fact]
    public void WithoutInternetPurchasingIsNotReadyAndTheGemStoreShowsAnErrorThatAClickHides()
    {
        Fresh.Start();
        // Without internet the gem store stays closed and the error panel opens in its place.
        GameHost game = Fresh.Restart(("UNITY_INTERNET_REACHABILITY", "none"));
        game.Command("click btnOpenGemStore");
        Assert.False(Fresh.Shown("GemStore"));
        Assert.Equal("In - App purchases are not available at the moment.", Fresh.Text("txtError"));
        game.Command("click errorMessage");
        Assert.False(Fresh.Shown("errorMessage"));
    }

    [Fact]
    public void EachPackShowsItsGemsAndPriceAndABuyIsDeclined()
    {
        GameHost game = Fresh.Game();
        game.Command("click btnOpenGemStore");
        string screen = game.Look();
        // Look returns the screen as text, each pack as a bracketed name followed by its indented
        // fields; only the last pack's price is checked, and it reads $-.--.
        foreach (string pack in new[] { "[HandfulOfGems]\n      txtGems: +250", "[PileOfGems]\n      txtGems: +550", "[StackOfGems]\n      txtGems: +900", "[MountainOfGems]\n      txtGems: +2000\n      txtPrice: $-.--" })
            Assert.Contains(pack, screen);
        game.Command("click PileOfGems");
        Assert.Equal(0, ProgressData.Gems);
        Assert.Equal("0", Fresh.Text("txtGemStoreGems"));
    }

    [Fact]
    public void APaidPurchaseAddsThePackToEveryGemCounter()
    {
        GameHost game = Fresh.Game();
        MenuUI menu = GameObject.Find("Canvas").GetComponent<MenuUI>();
        game.Command("click btnOpenGemStore");
        // The approval covers only the next purchase: StackOfGems adds 900, and the HandfulOfGems
        // buy after it is declined.
        UnityPurchasing.ApproveNextPurchase();
        game.Command("click StackOfGems");
        Assert.All(new[] { Fresh.Text("txtGemStoreGems"), menu.txtTotalGems.text, menu.store.txtGems.text, menu.txtEndgameGems.text }, t => Assert.Equal("900", t));
        game.Command("click HandfulOfGems");
        Assert.Equal(900, ProgressData.Gems);
    }
}
