/*
 * Tests the mailbox, the attendance calendar and the supply boxes in-process. Mail builds Gift
 * records whose send and expiry stamps are relative to now. OpenMailbox loads them into
 * BF_DataManager's mail data and pushes the mail page, and the other helpers read sheets, visible
 * rows and texts by field name through Part. Tests that need the server wrap the action in a
 * Server built from a path-to-reply dictionary, and its Paths lists the requests made. RunUntil
 * and PlayerLoop.RunUntilIdle advance frames until replies are applied, and the GameIoc view
 * models are then checked for the rewards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseFrame;
using DorteTor;
using DorteTor.Data;
using DorteTor.Service;
using DorteTor.Service.Param;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The mailbox (jobs 31-33), the attendance calendar (67) and the supply boxes (68).
public class MailJobTests : GameScene
{
    /// <summary>
    /// send_date lies idx minutes in the past, so a higher idx is an older mail. A negative
    /// secondsLeft gives a mail that has already expired.
    /// </summary>
    static Gift Mail(int idx, int itemIndex, int itemType, int count, double secondsLeft) => new Gift
    {
        idx = idx, item_idx = itemIndex, item_type = itemType, item_count = count, title_code = 1,
        send_date = DateTime.Now.AddMinutes(-idx).ToString("yyyy-MM-dd HH:mm:ss"),
        expire_date = DateTime.Now.AddSeconds(secondsLeft).ToString("yyyy-MM-dd HH:mm:ss"),
    };

    static MailViewController OpenMailbox(params Gift[] gifts)
    {
        // The list is cleared first so that mails from an earlier test don't reach this mailbox.
        BF_DataManager.Instance.mailData.ClearMailDataInfoList();
        foreach (Gift gift in gifts)
            BF_DataManager.Instance.mailData.AddMailDataInfo(gift);
        Parameters param = FlowNavigationHelper.SpawnParam();
        // The mail page is pushed with a did_ok action that does nothing.
        param["did_ok"] = (Action)(() => { });
        return FlowNavigationHelper.PushPage<MailViewController>(ePageUi.Mail_Ui, param);
    }

    static MailItemSheetViewController Sheet(MailViewController mailbox, int tab) =>
        mailbox.TabViews[tab].sheetView.GetComponent<MailItemSheetViewController>();

    /// <summary>
    /// Inactive children under _contents are skipped, so hidden rows are not counted.
    /// </summary>
    static List<MailItemScrollItemViewController> Rows(MailItemSheetViewController sheet)
    {
        Transform contents = Part<RectTransform>(sheet, "_contents");
        var rows = new List<MailItemScrollItemViewController>();
        for (int i = 0; i < contents.childCount; i++)
            if (contents.GetChild(i).gameObject.activeSelf)
                rows.Add(contents.GetChild(i).GetComponent<MailItemScrollItemViewController>());
        return rows;
    }

    static string Expiry(MailItemScrollItemViewController row) => Part<Text>(row, "_expireDatetimeText").text;

    /// <summary>
    /// The player object placed in server replies; its coin and hook values become the client's
    /// values once a reply is applied.
    /// </summary>
    static Player Owner(int coin, int hook) => new Player { nickname = "tester", level = 1, tier = 1, coin = coin, hook = hook, bag_size = 50 };

    /// <summary>Runs frames until the condition holds (a reply has come back), at most ten seconds.</summary>
    static void RunUntil(Func<bool> done)
    {
        var watch = System.Diagnostics.Stopwatch.StartNew();
        // The condition is checked before each frame, and the final assertion fails the test if
        // ten seconds pass without the condition holding.
        while (!done() && watch.Elapsed.TotalSeconds < 10)
            PlayerLoop.RunFrame();
        Assert.True(done());
    }

    /// <summary>The text of the notice a sheet's message system shows now (a copy of one of its templates).</summary>
    static string Notice<T>(MailItemSheetViewController sheet) where T : Component
    {
        // Takes the first live T under the message system, or returns null when no notice of that
        // type is shown.
        T shown = Part<MailReceiveMessageSystem>(sheet, "_messageSystem").GetComponentsInChildren<T>().FirstOrDefault();
        return shown == null ? null : Part<Text>(shown, "_messageText").text;
    }

    [Fact]
    public void MailboxPutsHookMailsOnTheirTabAndCountsDownToExpiry()
    {
        // Mails 3 and 4 (6001) go to the second tab. Mail 1 has 26 h 30 s left and mail 2 has 90
        // s, and mail 4 expired a minute ago.
        MailViewController mailbox = OpenMailbox(Mail(1, 6101, 0, 500, 26 * 3600 + 30), Mail(2, 5601, 10, 3, 90), Mail(3, 6001, 0, 5, 3 * 3600 + 30), Mail(4, 6001, 0, 3, -60));

        Assert.Equal(2, mailbox.TabViews.Count);
        Assert.True(mailbox.TabViews[0].tab.isOn);
        Assert.False(mailbox.TabViews[1].sheetView.gameObject.activeSelf);
        List<MailItemScrollItemViewController> normal = Rows(Sheet(mailbox, 0));
        Assert.Equal(new[] { 1, 2 }, normal.Select(x => x.mailDataInfo.idx));
        Assert.Equal(new[] { 3, 4 }, Rows(Sheet(mailbox, 1)).Select(x => x.mailDataInfo.idx));

        string dayHour = BF_Localization.Instance.GetText("MailBox_Time_DayHour", eTextCategory.MailBox);
        // 26 h 30 s formats as 1 day and 2 hours, and 90 s as 1 minute.
        Assert.Equal(string.Format(dayHour, 1, 2), Expiry(normal[0]));
        Assert.Equal(string.Format(BF_Localization.Instance.GetText("MailBox_Time_Min", eTextCategory.MailBox), 1), Expiry(normal[1]));
        // The 1200 frames are expected to cover about 40 seconds, so about 50 of mail 2's 90
        // seconds remain; the range 48 to 51 allows for rounding.
        PlayerLoop.RunFrames(40 * 30);
        string sec = BF_Localization.Instance.GetText("MailBox_Time_Sec", eTextCategory.MailBox);
        Assert.Contains(Expiry(normal[1]), Enumerable.Range(48, 4).Select(x => string.Format(sec, x)));

        mailbox.TabViews[1].tab.isOn = true;
        Assert.True(mailbox.TabViews[1].sheetView.gameObject.activeSelf);
        MailItemScrollItemViewController expired = Rows(Sheet(mailbox, 1))[1];
        // An expired row shows the expiry text and disables its receive button.
        Assert.Equal(BF_Localization.Instance.GetText("MailBox_Time_Expiry", eTextCategory.MailBox), Expiry(expired));
        Assert.False(Part<Button>(expired, "_receiveButton").interactable);
    }

    [Fact]
    public void ARowReusedAfterAnExpiredMailCanClaimTheNextMail()
    {
        // The row first bound to an expired mail is rebound by SetData to a fresh one, and its
        // receive button must become interactable again.
        MailViewController mailbox = OpenMailbox(Mail(4, 6001, 0, 3, -60));
        BF_DataManager.Instance.mailData.ClearMailDataInfoList();
        BF_DataManager.Instance.mailData.AddMailDataInfo(Mail(5, 6001, 0, 3, 3600));
        mailbox.SetData();

        Assert.True(Part<Button>(Rows(Sheet(mailbox, 1))[0], "_receiveButton").interactable);
    }

    [Fact]
    public void ReceivingOneMailAddsWhatItHoldsAndARefusedOneStaysListed()
    {
        FillPlayer();
        // The reply leaves only mail 2 and grants item 5601 x3.
        var replies = new Dictionary<string, object>
        {
            ["/giftreceive"] = new
            {
                code = 1000, player = Owner(1000, 30), gifts = new List<Gift> { Mail(2, 6001, 0, 5, 3600) },
                recv_items = new List<Item> { new Item { idx = 90, item_idx = 5601, item_type = 10, count = 3 } },
            },
        };
        MailViewController mailbox = OpenMailbox(Mail(1, 5601, 10, 3, 3600), Mail(2, 6001, 0, 5, 3600));
        MailItemSheetViewController normal = Sheet(mailbox, 0);
        using (var server = new Server(replies))
        {
            Part<Button>(Rows(normal)[0], "_receiveButton").onClick.Invoke();
            // The claimed row disappears once the reply is applied, leaving tab 0 empty.
            RunUntil(() => Rows(normal).Count == 0);
            // Splitting a text like "<tag>name x3</tag>" on '>' and '<' gives "", "tag", "name
            // x3", ..., so index 2 is the plain notice.
            Assert.Equal(TableData.Instance.GetItem(5601).GetName() + " x3", Notice<MailReceiveMessageViewController>(normal).Split('>', '<')[2]);
            PlayerLoop.RunUntilIdle(5f);
        }
        Assert.Equal(3, GameIoc.InventoryViewModel.GetStackItemCount(5601));
        // An empty sheet shows its no-item object and disables receive-all.
        Assert.True(Part<GameObject>(normal, "_noItemObj").activeSelf);
        Assert.False(Part<Button>(normal, "_receiveAllButton").interactable);
        Assert.Single(Rows(Sheet(mailbox, 1)));

        // A mail the server no longer holds is refused: the row and the hooks stay as they were.
        mailbox.TabViews[1].tab.isOn = true;
        // Code 1203 makes the server refuse the claim.
        using (var server = new Server(new Dictionary<string, object> { ["/giftreceive"] = new { code = 1203 } }))
        {
            Part<Button>(Rows(Sheet(mailbox, 1))[0], "_receiveButton").onClick.Invoke();
            PlayerLoop.RunUntilIdle(5f);
            Assert.Contains("/giftreceive", server.Paths);
        }
        Assert.Single(Rows(Sheet(mailbox, 1)));
        // The hooks stay at the 30 set by the first reply.
        Assert.Equal(30, GameIoc.PlayerViewModel.GetHook());
    }

    [Fact]
    public void ReceiveAllClaimsTheShownTabAndSumsItInTheSummary()
    {
        FillPlayer();
        // Tab 0 holds mails 1, 2, 4 and 5, while mail 3 sits on the second tab and stays listed in
        // the reply.
        var replies = new Dictionary<string, object>
        {
            ["/giftreceiveallitems"] = new
            {
                code = 1000, player = Owner(1500, 30), gifts = new List<Gift> { Mail(3, 6001, 0, 5, 3600) },
                recv_currencies = new Currency { coin = 500 }, recv_exp = 0,
                recv_items = new List<Item> { new Item { idx = 90, item_idx = 5601, item_type = 10, count = 3 }, new Item { idx = 90, item_idx = 5601, item_type = 10, count = 2 } },
                recv_partner_invens = new List<PartnerInven>(),
                recv_supply_box = new List<SupplyBox> { new SupplyBox { idx = 91, item_idx = 5801, count = 2 } },
            },
        };
        MailViewController mailbox = OpenMailbox(Mail(1, 5601, 10, 3, 3600), Mail(2, 6101, 0, 500, 3600), Mail(4, 5801, 25, 2, 3600), Mail(5, 5601, 10, 2, 3600), Mail(3, 6001, 0, 5, 3600));
        MailItemSheetViewController normal = Sheet(mailbox, 0);
        using (var server = new Server(replies))
        {
            Part<Button>(normal, "_receiveAllButton").onClick.Invoke();
            RunUntil(() => Rows(normal).Count == 0);
            string summary = Notice<MailReceiveAllMessageViewController>(normal);
            // The two 5601 rewards of 3 and 2 are summed into a single "x5" line.
            Assert.Contains(TableData.Instance.GetItem(5601).GetName() + " x5\n", summary);
            Assert.Contains(TableData.Instance.GetItem(5801).GetName() + " x2\n", summary);
            PlayerLoop.RunUntilIdle(5f);
            // Receive-all sends one request for the whole tab, not one per mail.
            Assert.Equal(new[] { "/giftreceiveallitems" }, server.Paths);
        }
        Assert.Equal(5, GameIoc.InventoryViewModel.GetStackItemCount(5601));
        Assert.Equal(1500, GameIoc.PlayerViewModel.GetCoin());
        Assert.Equal(2, GameIoc.SupplyBoxViewModel.GetSupplyBoxInfo(0).Count);
        Assert.Single(Rows(Sheet(mailbox, 1)));
    }

    [Fact]
    public void TheSummaryShowsFourRewardsAndMarksTheRest()
    {
        // The summary view is created on a bare GameObject and filled without a server.
        var view = new GameObject("summary").AddComponent<MailReceiveAllMessageViewController>();
        var items = new List<Item> { new Item { item_idx = 1101, count = 1 }, new Item { item_idx = 1102, count = 1 }, new Item { item_idx = 5601, count = 3 }, new Item { item_idx = 5601, count = 2 } };

        // Five rewards go in: 1101, 1102, 5601 counted twice, 500 coin and 5 hook. Only four lines
        // are shown, then "...".
        view.SetData(new Currency { coin = 500, hook = 5 }, items, null, 0, null);

        string[] lines = Part<Text>(view, "_messageText").text.Split('\n');
        string stone = TableData.Instance.GetItem(5601).GetName();
        // The first line starts with markup, so its text after the first '>' is compared.
        Assert.Equal(TableData.Instance.GetItem(1101).GetName() + " x1", lines[0].Substring(lines[0].IndexOf('>') + 1));
        Assert.Equal(stone + " x5", lines[2]);
        Assert.Equal("500 " + BF_App.Instance.GetConsumeItemName(6101), lines[3]);
        Assert.Equal("...", lines[4]);
    }

    [Fact]
    public void TheLobbyChainShowsTheAttendanceCalendarOnlyBeforeTodaysCheck()
    {
        // Chapter 2 lets the lobby's popup chain reach the attendance check.
        TutorialManager.Instance.lastChapterIndex = 2;
        var lobby = new GameObject("Lobby_Ui").AddComponent<LobbyViewController>();
        using (new Server(new Dictionary<string, object> { ["/attendanceinfo"] = new { code = 1000, is_attended = false } }))
        {
            // is_attended false means today's check is still open, so the calendar pops up.
            lobby.CheckLobbyPopupContents();
            RunUntil(() => FlowNavigationHelper.HasPopup(ePopupUi.Popup_Attendance));
        }
        var calendar = FlowNavigation.Instance.Get<AttendanceViewController>(FlowNavigation.UiLayer.Popup, ePopupUi.Popup_Attendance.ToString());
        var days = Part<AttendanceEventViewController>(calendar, "_attendanceEventVc").GetComponentsInChildren<AttendanceEventScrollItemViewController>();
        // The calendar shows seven days, numbered from 1 to 7.
        Assert.Equal(7, days.Length);
        Assert.Equal(new[] { "1", "2", "7" }, new[] { days[0], days[1], days[6] }.Select(x => Part<Text>(x, "textIndex").text));
        Part<Button>(calendar, "_closeButton").onClick.Invoke();
        PlayerLoop.RunFrame();
        Assert.False(FlowNavigationHelper.HasPopup(ePopupUi.Popup_Attendance));

        using (var server = new Server(new Dictionary<string, object> { ["/attendanceinfo"] = new { code = 1000, is_attended = true } }))
        {
            lobby.CheckLobbyPopupContents();
            RunUntil(() => server.Paths.Contains("/attendanceinfo"));
            PlayerLoop.RunUntilIdle(5f);
        }
        // With is_attended true the view model records the attendance and no calendar appears.
        Assert.True(GameIoc.AttendanceViewModel.IsFirstAttendance);
        Assert.False(FlowNavigationHelper.HasPopup(ePopupUi.Popup_Attendance));

        // A failed check ends the chain too, without the calendar.
        using (var server = new Server(new Dictionary<string, object> { ["/attendanceinfo"] = new { code = 1001, is_attended = false } }))
        {
            lobby.CheckLobbyPopupContents();
            RunUntil(() => server.Paths.Contains("/attendanceinfo"));
            PlayerLoop.RunUntilIdle(5f);
        }
        // A failed code ends the chain with no popup and no work left pending.
        Assert.True(PlayerLoop.IsIdle);
        Assert.False(FlowNavigationHelper.HasPopup(ePopupUi.Popup_Attendance));
    }

    [Fact]
    public void SupplyBoxOpensRevealsItsRewardsAndOpensAnotherOfTheKind()
    {
        FillPlayer();
        // The list holds one box of kind 5801 with a count of 2, and opening it drops 1102 x1 and
        // 5601 x2.
        var replies = new Dictionary<string, object>
        {
            ["/supplyboxlist"] = new { code = 1000, supply_boxes = new List<SupplyBox> { new SupplyBox { idx = 7, item_idx = 5801, count = 2 } } },
            ["/supplyboxopen"] = new
            {
                code = 1000, player = Owner(1100, 30), drop_partner_invens = new List<PartnerInven>(),
                drop_items = new List<Item> { new Item { idx = 40, item_idx = 1102, item_type = 1, count = 1 }, new Item { idx = 41, item_idx = 5601, item_type = 10, count = 2 } },
            },
        };
        using (var server = new Server(replies))
        {
            var boxes = FlowNavigationHelper.PushPopup<SupplyBoxViewController>(ePopupUi.Popup_SupplyBox);
            PlayerLoop.RunUntilIdle(5f);
            Assert.Equal("2", Part<Text>(boxes.GetComponentInChildren<SupplyListUnitController>(), "_cntText").text);
            // The description button opens the common item info popup for the box's own item,
            // 5801.
            boxes.GetComponentInChildren<SupplyListUnitController>().ButtonDescription();
            var info = FlowNavigation.Instance.Get<Popup_CommonItemInfo>(FlowNavigation.UiLayer.Popup, ePopupUi.Popup_CommonItemInfo.ToString());
            Assert.Equal(5801, Part<tb_Item>(info, "tbItem").Index);

            Part<Button>(boxes, "_openBtn").onClick.Invoke();
            PlayerLoop.RunUntilIdle(5f);
            var reward = Part<SupplyBoxRewardViewController>(boxes, "_sbRewardVc");
            Transform cards = Part<RectTransform>(reward, "_content");
            Assert.Equal(2, cards.childCount);
            Assert.False(Part<Button>(reward, "_okBtn").interactable);
            // Cards start face-down and OK stays disabled until they are revealed.
            Assert.All(cards.GetComponentsInChildren<SupplyBoxRewardUnitController>(), x => Assert.True(Part<GameObject>(x, "_questionObj").activeSelf));

            Button allView = Part<Button>(reward, "_allViewBtn");
            // View-all reveals every card, enables OK and adds the drops to the inventory.
            allView.onClick.Invoke();
            PlayerLoop.RunUntilIdle(5f);
            Assert.True(Part<Button>(reward, "_okBtn").interactable);
            Assert.Equal(new[] { "1", "2" }, cards.GetComponentsInChildren<SupplyBoxRewardUnitController>().Select(x => Part<Text>(x, "_cnt").text));
            Assert.Equal(1, GameIoc.InventoryViewModel.GetItemCount(1102, 1));

            // Pressing view-all again once all cards are shown opens another box of the same kind,
            // which sends a second open request and disables OK again.
            allView.onClick.Invoke();
            PlayerLoop.RunUntilIdle(5f);
            Assert.Equal(2, server.Paths.FindAll(x => x == "/supplyboxopen").Count);
            Assert.False(Part<Button>(reward, "_okBtn").interactable);
        }
    }
}
