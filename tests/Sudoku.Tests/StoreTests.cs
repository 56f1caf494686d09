using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

namespace Sudoku.Tests
{
    /// <summary>
    /// The store (商店), each job from the player's start: the home screen's title Mall button opens
    /// the store; its mall areas list the server stand-in's goods (data/store.json, course.json,
    /// special.json), its recharge and member tabs the coin packs and plans, which the billing
    /// stand-in leaves unpaid; the diamond goods are bought with the account's diamonds.
    /// </summary>
    public class StoreTests
    {
        const string Home = "Normal/Main_Panel(Clone)/";
        const string Money = Home + "Mine/MyLayout/Panel/MineLayout/Text/Money Text ";
        const string Store = "Normal/Store_Panel(Clone)/";
        const string Mall = Store + "MallPage/RechargeScrollView/Viewport/Content/";
        const string Packs = Store + "RechargePage/RechargeScrollView/Viewport/Content/Recharge(Clone)";
        const string Plans = Store + "MemberPage/MemberPageView/Viewport/Content/SelectPanel/ScrollView/Viewport/Content/Vip(Clone)";
        const string Super = "Normal/SuperStorePanel(Clone)/";
        const string Tip = "Error_Tips/Text Text ";
        const string Skins = "Normal/Skin_Panel(Clone)/";
        const string DefaultSkin = Skins + "SkinView/Viewport/Content/skin_Toggle(Clone)";
        const string Beach = DefaultSkin + "#2";

        static List<string> OpenStore(Game game)
        {
            return game.Run("click " + Home + "Titel/Mall");
        }

        /// <summary>A static field of a type of the game's own loaded assemblies (Stubs, Sudoku).</summary>
        static FieldInfo Static(Game game, string assembly, string type, string name)
        {
            object session = typeof(Game).GetField("session", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
            Assembly asm = AssemblyLoadContext.GetLoadContext(session.GetType().Assembly).Assemblies.First(a => a.GetName().Name == assembly);
            return asm.GetType(type).GetField(name);
        }

        static FieldInfo Billing(Game game, string name)
        {
            return Static(game, "Stubs", "IOSBridge", name);
        }

        /// <summary>The mall's course, special and value-pack areas list their goods; the recharge
        /// tab lists the coin packs, the member tab the plans with the recommended one chosen.</summary>
        [Fact]
        public void TheStoreTabsListTheirGoods()
        {
            using (Game game = new Game())
            {
                OpenStore(game);
                List<string> shown = game.Run("show");
                Assert.Contains(Store + "Titel/Name Text \"商店\"", shown);

                game.Run("click " + Mall + "CoursePrefecture");
                shown = game.Run("show");
                Assert.Contains(Super + "Titel/Name Text \"教程专区\"", shown);
                Assert.Contains(shown, l => l.EndsWith("/CourseGoods(Clone)/Name Text \"进阶篇\""));
                Assert.Contains(shown, l => l.EndsWith("/CourseGoods(Clone)/Buy/Buy_0 Text \"购买\""));

                game.Run("click " + Super + "RetBtn");
                game.Run("click " + Mall + "SpecialPrefecture");
                shown = game.Run("show");
                Assert.Contains(Super + "Titel/Name Text \"特色数独专区\"", shown);
                Assert.Contains(shown, l => l.EndsWith("/SpecialGoods(Clone)/Name Text \"对角线数独\""));
                Assert.Contains(shown, l => l.EndsWith("/SpecialGoods(Clone)/Buy/Buy_0 Text \"已拥有\""));
                Assert.Contains(shown, l => l.Contains("/SpecialGoods(Clone)") && l.EndsWith("/Name Text \"杀手数独\""));

                game.Run("click " + Super + "RetBtn");
                game.Run("click " + Mall + "SuperPrefecture");
                shown = game.Run("show");
                Assert.Contains(Super + "Titel/Name Text \"超值优惠专区\"", shown);
                Assert.Contains(shown, l => l.EndsWith("/GiftBag(Clone)/info Text \"杀手数独 + 数比数独\""));
                Assert.Contains(shown, l => l.EndsWith("/GiftBag(Clone)/zhekou/zhekou_0 Text \"8折\""));
                Assert.Contains(shown, l => l.EndsWith("/GiftBag(Clone)#3/info Text \"进阶篇教程\""));

                game.Run("click " + Super + "RetBtn");
                game.Run("click " + Store + "SelectTab/Recharge");
                shown = game.Run("show");
                Assert.Contains(Packs + "#2/Recharge(Clone)_0/Recharge(Clone)_0_1/Recharge(Clone)_0_1_1 Text \"330\"", shown);
                Assert.Contains(Packs + "#2/Recharge(Clone)_0/Recharge(Clone)_0_2/Recharge(Clone)_0_2_0 Text \"30元\"", shown);

                game.Run("click " + Store + "SelectTab/Member");
                shown = game.Run("show");
                Assert.Contains(Plans + "#3/Vip(Clone)_3 Text \"年度会员\"", shown);
                Assert.Contains(Plans + "#3 Toggle on", shown);
                Assert.Contains(Store + "MemberPage/MemberPageView/Viewport/Content/PrivilegePanel/Kaitong/Text Text \"立即以128元开通\"", shown);
            }
        }

        /// <summary>A coin pack asks the billing stand-in, which answers unpaid: the tip shows and
        /// the store stays usable (a second tap asks again, not "交易中"). Set paid by the test
        /// itself, the receipt goes to the server stand-in, which refuses it: no diamonds come,
        /// and the receipt waits to be sent again (RePay).</summary>
        [Fact]
        public void ACoinPackEndsUnpaidAndTheStoreStaysUsable()
        {
            using (Game game = new Game())
            {
                OpenStore(game);
                game.Run("click " + Store + "SelectTab/Recharge");
                string pack = Packs + "#2/Recharge(Clone)_0/Recharge(Clone)_0_2";
                game.Run("click " + pack);
                Assert.Contains(Tip + "\"交易失败\"", game.Run("show"));
                game.Run("wait 3");
                game.Run("click " + pack);
                List<string> shown = game.Run("show");
                Assert.Contains(Tip + "\"交易失败\"", shown);
                Assert.DoesNotContain(Tip + "\"交易中\"", shown);
                Assert.DoesNotContain(Store + "RePay Button", shown);
                Assert.Equal(new[] { "zs_30", "zs_30" }, ((List<string>)Billing(game, "Requested").GetValue(null)).ToArray());

                Billing(game, "Paid").SetValue(null, true);
                game.Run("wait 3");
                game.Run("click " + pack);
                game.Run("wait 2");
                shown = game.Run("show");
                Assert.DoesNotContain(Tip + "\"支付成功\"", shown);
                Assert.Contains(Store + "RePay Button", shown);
                game.Run("click " + Store + "RetBtn");
                Assert.Contains(Money + "\"20\"", game.Run("show"));
            }
        }
        /// <summary>A course chapter bought with diamonds: the balance falls from the new
        /// account's 20 to 0 and the chapter shows as owned; a special variant then costs more than
        /// is left, so NoMoneyUI opens (isNoPay is off), and its Sure leads to the recharge tab.</summary>
        [Fact]
        public void BuyingWithDiamondsUnlocksOrAsksForMore()
        {
            using (Game game = new Game())
            {
                game.Run("click " + Home + "Bar/Bar/My_Btn");
                Assert.Contains(Money + "\"20\"", game.Run("show"));
                string toStore = "click " + Home + "Mine/MyLayout/Panel/MineLayout/Text/Money/ToRechargeBtn";
                game.Run(toStore);
                game.Run("click " + Store + "SelectTab/Mall");
                game.Run("click " + Mall + "CoursePrefecture");
                string chapter = Super + "Course/Course_0/Viewport/Content/CourseGoods(Clone)/Buy";
                game.Run("click " + chapter);
                List<string> shown = game.Run("show");
                Assert.Contains(Tip + "\"购买成功\"", shown);
                Assert.Contains(chapter + "/Buy_0 Text \"已拥有\"", shown);

                game.Run("click " + Super + "RetBtn");
                game.Run("click " + Store + "RetBtn");
                Assert.Contains(Money + "\"0\"", game.Run("show"));

                game.Run(toStore);
                game.Run("click " + Store + "SelectTab/Mall");
                game.Run("click " + Mall + "SpecialPrefecture");
                string killer = game.Run("show").Single(l => l.Contains("/SpecialGoods(Clone)") && l.EndsWith("/Name Text \"杀手数独\"")).Replace("/Name Text \"杀手数独\"", "");
                game.Run("click " + killer + "/Buy");
                shown = game.Run("show");
                Assert.Contains("PopUp/NoMoney_Panel(Clone)/WriteBG/Tips Text \"钻石不足，是否前往充值？\"", shown);
                Assert.Contains(killer + "/Buy/Buy_0 Text \"购买\"", shown);
                game.Run("click PopUp/NoMoney_Panel(Clone)/WriteBG/Sure");
                Assert.Contains(Packs + "/Recharge(Clone)_0/Recharge(Clone)_0_2/Recharge(Clone)_0_2_0 Text \"6元\"", game.Run("show"));
            }
        }

        /// <summary>A skin bought (10 of the 20 diamonds) is used at once; after a restart the
        /// store's skin list still marks it chosen and a classic board takes its palette.</summary>
        [Fact]
        public void AChosenSkinIsUsedAndKeptAfterARestart()
        {
            using (GameServer.Server server = Game.StartServer(Game.NoServer()))
            {
                string data;
                using (Game game = new Game(server.BaseUrl))
                {
                    data = game.DataDir;
                    OpenStore(game);
                    game.Run("click " + Mall + "SkinPrefecture");
                    game.Run("click " + Beach + "/BuyButton");
                    Assert.Contains(Skins + "BG/BuyKuang/zuanshiNum Text \"你当前拥有钻石：20\"", game.Run("show"));
                    game.Run("click " + Skins + "BG/BuyKuang/Buy");
                    List<string> shown = game.Run("show");
                    Assert.Contains(Tip + "\"购买成功并使用\"", shown);
                    Assert.Contains(Beach + " Toggle on", shown);
                    Assert.DoesNotContain(Beach + "/nowNum Text \"10\"", shown);
                    game.Run("click " + Skins + "UseBtn");
                    Assert.Contains(Tip + "\"已使用海滩\"", game.Run("show"));
                }
                try
                {
                    using (Game game = new Game(server.BaseUrl, data))
                    {
                        game.Run("wait 2");
                        OpenStore(game);
                        game.Run("click " + Mall + "SkinPrefecture");
                        Assert.Contains(Beach + " Toggle on", game.Run("show"));
                        game.Run("click " + Skins + "Titel/return_Button");
                        game.Run("click " + Store + "RetBtn");
                        Assert.Contains(ClassicTests.OpenFirstLevel(game), l => l.StartsWith("Normal/Answer_Panel(Clone)/"));
                        Assert.Equal("#A26416", Static(game, "Sudoku", "Color_Table", "TEXT_ANSWER").GetValue(null));
                    }
                }
                finally { Game.DeleteData(data); }
            }
        }
        /// <summary>After a bought skin is used, the default theme (its tile has no price) can be
        /// chosen again: it is used and a classic board loads no skin; the bought skin can then be
        /// chosen again.</summary>
        [Fact]
        public void TheDefaultSkinCanBeChosenAgain()
        {
            using (Game game = new Game())
            {
                OpenStore(game);
                game.Run("click " + Mall + "SkinPrefecture");
                game.Run("click " + Beach + "/BuyButton");
                game.Run("click " + Skins + "BG/BuyKuang/Buy");
                game.Run("click " + Skins + "UseBtn");
                game.Run("click " + Mall + "SkinPrefecture");
                game.Run("click " + DefaultSkin);
                game.Run("click " + Skins + "UseBtn");
                Assert.Contains(Tip + "\"已使用\"", game.Run("show"));
                game.Run("click " + Store + "RetBtn");
                Assert.Contains(ClassicTests.OpenFirstLevel(game), l => l.StartsWith("Normal/Answer_Panel(Clone)/"));
                Assert.Equal("#646e7b", Static(game, "Sudoku", "Color_Table", "TEXT_ANSWER").GetValue(null));

                game.Run("click Normal/Answer_Panel(Clone)/Titel/return_Button");
                game.Run("click Normal/Answer_Table_Panel(Clone)/Titel/return_Button");
                game.Run("click Normal/Answer_Select_Panel(Clone)/Titel/return_Button");
                OpenStore(game);
                game.Run("click " + Mall + "SkinPrefecture");
                game.Run("click " + Beach);
                game.Run("click " + Skins + "UseBtn");
                Assert.Contains(Tip + "\"已使用海滩\"", game.Run("show"));
            }
        }
        /// <summary>The membership pages: a privilege tile opens its details with the same offer,
        /// whose open button buys nothing (no billing request, no VIP); the card pack lists a
        /// coupon the account holds and claiming it gives its diamonds.</summary>
        [Fact]
        public void MembershipPagesStayUnpaidAndTheCardPackClaims()
        {
            using (GameServer.Server server = Game.StartServer(Game.NoServer()))
            {
                string device = "store-cards";
                Game.With("SUDOKU_DEVICE_ID", device, () =>
                {
                    using (Game game = new Game(server.BaseUrl))
                    {
                        server.AddCardCoupon(server.AccountOf("yk:" + device), 1);
                        OpenStore(game);
                        game.Run("click " + Store + "SelectTab/Member");
                        game.Run("click " + Store + "MemberPage/MemberPageView/Viewport/Content/PrivilegePanel/MiddlePanelView/Viewport/Content/MiddlePanel/GameObject2");
                        string detail = "Normal/PrivilegeDetailPanel(Clone)/";
                        Assert.Contains(detail + "PrivilegeDetailView/Viewport/Content/BottomPanel/Kaitong/Text Text \"立即以128元开通\"", game.Run("show"));
                        game.Run("click " + detail + "PrivilegeDetailView/Viewport/Content/BottomPanel/Kaitong");
                        Assert.Empty((List<string>)Billing(game, "Requested").GetValue(null));
                        game.Run("click " + detail + "RetBtn");
                        Assert.Contains(Store + "MemberPage/MemberPageView/Viewport/Content/MyPanel/ExpireDate Text \"升级为VIP会员\"", game.Run("show"));

                        game.Run("click " + Store + "RetBtn");
                        game.Run("click " + Home + "Bar/Bar/My_Btn");
                        game.Run("click " + Home + "Mine/Scroll View/Viewport/Content/InvitationLayout/cardBtn");
                        List<string> shown = game.Run("show");
                        string ticket = "Normal/CardPanel(Clone)/Level_Page/ticketView/Viewport/Content/Ticket_Prefab(Clone)/Ticket_Prefab(Clone)_";
                        Assert.Contains(ticket + "1 Text \"20钻石券\"", shown);
                        game.Run("click " + ticket + "2");
                        shown = game.Run("show");
                        Assert.DoesNotContain(ticket + "1 Text \"20钻石券\"", shown);
                        game.Run("click Normal/CardPanel(Clone)/Titel/return_Button");
                        Assert.Contains(Money + "\"40\"", game.Run("show"));
                    }
                });
            }
        }
    }
}
