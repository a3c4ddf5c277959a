/*
 * Drives the hall's other screens through the clicks a player makes: the skin shop, the friend
 * rank board, the profile view, the message box and the reward-ad buttons. Each class derives from
 * GameTest, so every test starts from a fresh process state, usually signs in through
 * StartSignedIn, then finds UI objects by hierarchy paths under Canvas. Assertions read both the
 * visible labels and the player data behind them, so a change to either the views or DataManager
 * is caught here.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkinShopTests : GameTest
{
    const string Shop = "Canvas/SkinView(Clone)/";
    /// <summary>
    /// The path names the (i + 1)th Item(Clone) under Content, so index 0 is the first row, and the
    /// trailing slash lets callers append child paths.
    /// </summary>
    static string Item(int i) => Shop + $"Scroll View/Viewport/Content/Item(Clone)#{i + 1}/";
    /// <summary>
    /// Uses activeSelf rather than activeInHierarchy, so a lock still reads as set while its row or
    /// the shop is hidden.
    /// </summary>
    static bool Locked(int i) => Find(Item(i) + "Lock").activeSelf;

    void OpenShop()
    {
        StartSignedIn();
        Click(Hall + "Button/Skin");
    }

    [Fact]
    public void ShopListsEveryGoodsRowInThreeColumnsWithItsLockAndTheEquippedSkinOn()
    {
        OpenShop();
        // Inactive children under Content are left out, so the count is the rows actually on show.
        var items = Find(Shop + "Scroll View/Viewport/Content").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
        Assert.Equal(9, items.Count);
        // In a three-column grid item 4 is the middle cell of the second row, which the layout
        // places at x 0, y -426.
        Assert.Equal(new Vector2(0, -426), ((RectTransform)items[4]).anchoredPosition);
        Assert.True(items[0].GetComponent<Toggle>().isOn);
        Assert.False(Locked(0));
        Assert.True(Shown(Item(0) + "Background/Checkmark/Mark"));
        // Single requires exactly one active child under each Lock, and its name tells how that
        // skin is earned: item 1 by coins, item 3 by cups, item 6 by ads.
        Assert.Equal(new[] { "Coin", "Cup", "Ad" }, new[] { 1, 3, 6 }.Select(i => items[i].Find("Lock").Cast<Transform>().Single(b => b.gameObject.activeSelf).name));
        // A locked skin's toggle is disabled, so it cannot be turned on until it is bought.
        Assert.False(items[1].GetComponent<Toggle>().enabled);
        Assert.Equal("100", Text(Item(1) + "Lock/Coin/Text"));
        Assert.Equal("30", Text(Item(3) + "Lock/Cup/Text"));
        Assert.Equal("0/3", Text(Item(6) + "Lock/Ad/Text"));

        // With no reward ad ready, confirming the ad unlock only replaces the box text with the
        // no-ad notice.
        Click(Item(6) + "Lock/Ad");
        Click(Msg + "Btns/Ok");
        Wait(0.1f);
        Assert.Equal("没有可以播放的广告哦，请检查网络~", Text(Msg + "msg/Text"));
        Click(Shop + "back");
        Wait(0.1f);
        // Going back destroys the shop view rather than hiding it, so Find returns null.
        Assert.Null(Find(Shop));
    }

    [Fact]
    public void BuyingACoinSkinTakesItsCostOnlyWhenThereAreCoinsEnough()
    {
        OpenShop();
        // After sign-in the player has 50 coins, short of the 100 this skin costs, so confirming
        // leads to a refusal and neither coins nor lock change.
        Click(Item(1) + "Lock/Coin");
        Assert.Equal("Buy this skin?", Text(Msg + "msg/Text"));
        Click(Msg + "Btns/Ok");
        Wait(0.1f);
        Assert.Equal("Not enough coins.", Text(Msg + "msg/Text"));
        Assert.Equal(50, Player.coin);
        Assert.True(Locked(1));

        // The refusal notice is dismissed before the balance is raised past the cost.
        Click(Msg + "Btns/Ok");
        Player.coin = 150;
        Click(Item(1) + "Lock/Coin");
        // Cancel closes the box without charging anything.
        Click(Msg + "Btns/Cancel");
        Wait(0.1f);
        Assert.Null(Find(Msg));
        Assert.Equal(150, Player.coin);

        Click(Item(1) + "Lock/Coin");
        Click(Msg + "Btns/Ok");
        Wait(0.1f);
        Assert.Equal("Skin unlocked!", Text(Msg + "msg/Text"));
        Assert.Equal(50, Player.coin);
        // The bought id is put in front of the owned list, ahead of the default skin 0.
        Assert.Equal(new[] { 1, 0 }, Player.skins);
        Assert.False(Locked(1));
        Assert.True(Find(Item(1)).GetComponent<Toggle>().enabled);
        // Both the shop's and the hall's coin labels must show 150 - 100 = 50.
        Assert.Equal("50", Text(Shop + "Gold/Text"));
        Assert.Equal("50", Text(Hall + "Text/Gold/Text"));
    }

    [Fact]
    public void TurningAnOwnedSkinOnEquipsItAndRefreshesTheHallPreview()
    {
        OpenShop();
        // Unlocking through DataManager skips the shop, so the shop is closed and opened again to
        // rebuild its rows with skin 2 owned.
        DataManager.inst.UnlockSkin(2);
        Click(Shop + "back");
        Wait(0.1f);
        Click(Hall + "Button/Skin");
        // Turning on an owned skin equips it at once and turns the previously equipped toggle off.
        Click(Item(2));
        Assert.Equal(2, Player.skinId);
        Assert.False(Find(Item(0)).GetComponent<Toggle>().isOn);
        // Clicking the equipped skin again leaves it on, so the row never ends up with no skin
        // selected.
        Click(Item(2));
        Assert.True(Find(Item(2)).GetComponent<Toggle>().isOn);
        // Item 1 is still locked in this test, so its click changes nothing and skin 2 stays
        // equipped.
        Click(Item(1));
        Assert.Equal(2, Player.skinId);
        Wait(0.1f);
        // The hall preview is rebuilt a moment later; model names count from 1, so skin id 2 shows
        // qiu_003.
        Assert.Equal("qiu_003(Clone)", Find(Hall + "FastSkin/Camera/skin").transform.GetChild(0).name);
    }
}

public class RankTests : GameTest
{
    const string Board = "Canvas/RankView(Clone)/FriendRank/";

    /// <summary>
    /// Rows are picked by position, not sibling order: slot k sits at y = -159 k, so Row(9) is the
    /// tenth slot from the top.
    /// </summary>
    static Transform Row(int index) => Find(Board + "Viewport/Content").transform.Cast<Transform>()
        .Single(r => r.gameObject.activeSelf && ((RectTransform)r).anchoredPosition.y == -159 * index);

    [Fact]
    public void ThePlayerIsPutInAtTheFirstRowTheyBeatAndTheRowsBelowShiftDown()
    {
        StartSignedIn();
        Player.cup = 5;
        Click(Hall + "Button/Rank");
        // OADate counts days, so its integer part minus publishDate is the whole days since
        // publishing, which the rivals' cup counts are built from.
        int days = (int)System.DateTime.Now.ToOADate() - DataManager.inst.publishDate;
        // The top rival has 40 cups a day plus 1 and the ninth has one a day, both above the
        // player's 5.
        Assert.Equal((40 * days + 1).ToString(), Row(0).Find("Cup/Text").GetComponent<Text>().text);
        Assert.Equal((1 * days).ToString(), Row(8).Find("Cup/Text").GetComponent<Text>().text);
        // The player takes slot 9, whose index label reads 10 because ranks count from 1.
        Assert.Equal(Player.name, Row(9).Find("Name").GetComponent<Text>().text);
        Assert.Equal("10", Row(9).Find("Index/Text").GetComponent<Text>().text);
        Assert.Equal(("Drift", "11"), (Row(10).Find("Name").GetComponent<Text>().text, Row(10).Find("Index/Text").GetComponent<Text>().text));
        var names = Find(Board + "Viewport/Content").transform.Cast<Transform>().Where(r => r.gameObject.activeSelf)
            .Select(r => r.Find("Name").GetComponent<Text>().text).ToList();
        // The board keeps as many rows as rankData has entries, so putting the player in pushes a
        // rival off the end: Slush, who comes back at slot 11 once the player has no cups.
        Assert.Equal(DataManager.inst.rankData.Length, names.Count);
        Assert.Equal("Hail", Row(11).Find("Name").GetComponent<Text>().text);
        Assert.DoesNotContain("Slush", names);
        Assert.Equal("10", Text(Board + "selfInfo/Index/Text"));
        Assert.Equal("5", Text(Board + "selfInfo/Cup/Text"));
        Assert.Equal(Player.name, Text(Board + "selfInfo/Name"));

        Click("Canvas/RankView(Clone)/back");
        Wait(0.1f);
        // With no cups the player is not put in the list at all, and the self panel says Not
        // ranked.
        Player.cup = 0;
        Click(Hall + "Button/Rank");
        Assert.Equal("Not ranked", Text(Board + "selfInfo/Index/Text"));
        Assert.Equal("Slush", Row(11).Find("Name").GetComponent<Text>().text);
    }
}

public class ProfileTests : GameTest
{
    const string Info = "Canvas/SelfInfoView(Clone)/";

    [Fact]
    public void ProfileShowsStatsAndTitleAndOkStoresTheChosenHeadAndName()
    {
        StartSignedIn();
        Player.cup = 120;
        // headId counts from 0 while the toggles are named from 1, so headId 2 turns on Head3 and
        // clicking Head5 stores 4.
        Player.headId = 2;
        Player.snowBall.killNum = 7;
        Player.ppq.combo = 3;
        Click(Hall + "Button/Setting/SelfInfo");
        // 120 cups earn the Gold title.
        Assert.Equal("Gold", Text(Info + "Data/Head/lv"));
        Assert.Equal("120", Text(Info + "Data/Cup/Text"));
        Assert.Equal("7", Text(Info + "Data/msg/snowBall/WholeKill/text"));
        Assert.Equal("3", Text(Info + "Data/msg/PPQ/Combo/text"));
        Assert.True(Find(Info + "ChangeInfo/images/Head3").GetComponent<Toggle>().isOn);
        Assert.Equal(Player.name, Find(Info + "ChangeInfo/NewName").GetComponent<InputField>().text);

        Click(Info + "ChangeInfo/images/Head5");
        Assert.False(Find(Info + "ChangeInfo/images/Head3").GetComponent<Toggle>().isOn);
        Host.Type(Info + "ChangeInfo/NewName", "Snowy");
        Click(Info + "ChangeInfo/images/OK");
        Assert.Equal((4, "Snowy"), (Player.headId, Player.name));
        Assert.Equal("Snowy", Text(Info + "Data/Head/name"));
        // The save file holds the player data as JSON escaped inside a string, hence the
        // backslash-quoted keys, with name written just before headId.
        Assert.Contains("\\\"name\\\":\\\"Snowy\\\",\\\"headId\\\":4", System.IO.File.ReadAllText(System.IO.Path.Combine(dataPath, "data.txt")));

        Click(Info + "back");
        Wait(0.1f);
        Assert.Null(Find(Info));
    }
}

public class MessageBoxTests : GameTest
{
    [Fact]
    public void ANoticeHasOnlyACentredOkAndAConfirmRunsTheCallbackOfTheButtonPressed()
    {
        StartSignedIn();
        UIManager.inst.ShowMsgBox("hello");
        Assert.False(Shown(Msg + "Btns/Cancel"));
        // With Cancel hidden, Ok is moved to the centre at x 0.
        Assert.Equal(new Vector2(0, -300), ((RectTransform)Find(Msg + "Btns/Ok").transform).anchoredPosition);
        Click(Msg + "Btns/Ok");
        Wait(0.1f);
        Assert.Null(Find(Msg));

        string pressed = "";
        // quit, the box's close button, runs the cancel callback just as Cancel does, which is why
        // the trace ends with cancel twice.
        foreach (var button in new[] { "Ok", "Cancel", "quit" })
        {
            UIManager.inst.ShowMsgBox("sure?", () => pressed += "ok ", () => pressed += "cancel ");
            Assert.True(Shown(Msg + "Btns/Cancel"));
            Click(Msg + "Btns/" + button);
            Wait(0.1f);
            Assert.Null(Find(Msg));
        }
        Assert.Equal("ok cancel cancel ", pressed);
    }
}

public class RewardAdTests : GameTest
{
    [Fact]
    public void WithNoAdReadyTheCoinAndTrainButtonsOnlySaySo()
    {
        StartSignedIn();
        // With no ad ready the coin button only shows a notice and pays nothing.
        Click(Hall + "Button/GetCoin/light");
        Assert.Equal("没有可供播放的广告", Text(Msg + "msg/Text"));
        Click(Msg + "Btns/Ok");
        Wait(0.1f);
        // With no entries left, Train offers an ad instead of starting; confirming then fails for
        // lack of an ad, and both coins and entries stay as they were.
        Player.remainTrainEnterTimes = 0;
        Click(Hall + "Button/Train");
        Assert.Equal("没有训练次数啦~,是否要播放广告来获得参与次数呢？", Text(Msg + "msg/Text"));
        Click(Msg + "Btns/Ok");
        Wait(0.1f);
        Assert.Equal("很可惜，没有获取到广告，检查一下网络设置吧~", Text(Msg + "msg/Text"));
        Assert.Equal((50, 0), (Player.coin, Player.remainTrainEnterTimes));
        Assert.True(Shown(Hall));
    }

    [Fact]
    public void AWatchedAdPaysFiftyCoinsOrTwoTrainingEntries()
    {
        StartSignedIn();
        // A reward made ready first turns the coin button into a confirm box.
        Polymer.PolyBaseApi.StandInMakeRewardReady();
        Click(Hall + "Button/GetCoin/light");
        Assert.Equal("你愿意观看视频广告来获得50金币吗？", Text(Msg + "msg/Text"));
        Click(Msg + "Btns/Ok");
        // Confirming only starts the ad; coins are paid when it finishes, 50 + 50 = 100, and the
        // hall label follows.
        Assert.Equal(50, Player.coin);
        Polymer.UPSDK.StandInFinishRewardAd();
        Assert.Equal(100, Player.coin);
        Assert.Equal("100", Text(Hall + "Text/Gold/Text"));

        Wait(0.1f);
        Player.remainTrainEnterTimes = 0;
        Polymer.PolyBaseApi.StandInMakeRewardReady();
        Click(Hall + "Button/Train");
        Click(Msg + "Btns/Ok");
        Polymer.UPSDK.StandInFinishRewardAd();
        // A finished ad from the Train offer grants two entries, up from 0.
        Assert.Equal(2, Player.remainTrainEnterTimes);
    }
}
