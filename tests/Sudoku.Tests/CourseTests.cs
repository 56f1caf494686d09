using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Sudoku.Tests
{
    /// <summary>
    /// The course (课程), each job from the player's start: the home screen's course tab, the
    /// server stand-in's course (data/course.json: 入门篇, free, and 进阶篇 for 20 diamonds, whose
    /// 区块摒除法 has a trial for 5 diamonds or a rewarded ad), a chapter's sections, a lesson's
    /// steps on its board, the lesson's end and the trial lessons.
    /// </summary>
    public class CourseTests
    {
        const string Home = "Normal/Main_Panel(Clone)/";
        const string Chapters = Home + "Coures_Date/Coures_Toggle_View/Viewport/Content/";
        const string Ads = Home + "AllView/Viewport/Content/Layout/";
        const string Progress = Home + "AllView/Viewport/Content/Coures_Progress/Mask/";
        const string Select = "Normal/Course_Select_Panel(Clone)/";
        const string Sections = Select + "Section_Toggle_View/Viewport/Content/";
        const string Lesson = "Normal/Course_Panel(Clone)/";
        const string Board = Lesson + "Sudoku_Checkerboard_Course/";
        const string Cells = Board + "Sudoku_Checkerboard_Up/Sudoku_Num/Sudoku_Num_";
        const string Tips = Board + "Tips_Kuang/";
        const string Finish = "Normal/Course_Finish_Panel(Clone)/";
        const string Purchase = "Normal/Purchase_Panel(Clone)/";
        const string Pages = Purchase + "Bill_View/Viewport/Content/Advertising_PageView/Viewport/Content/PurchaseCouresAdvertising(Clone)";
        const string Try = "PopUp/TryCourse_Panel(Clone)/BuyKuang/";
        const string Tip = "Error_Tips/Text Text ";

        static string Digit(int cell, string d) { return Cells + cell + "/Sudoku_Num_" + cell + "_0 Text \"" + d + "\""; }
        static string Mark(int cell, int d) { return Cells + cell + "/Sudoku_Num_" + cell + "_1/Sudoku_Num_" + cell + "_1_" + (d - 1) + " Text \"" + d + "\""; }

        /// <summary>Home → 课程 → the chapter at index → its button (开始学习 or 了解详情).</summary>
        static void OpenChapter(Game game, int index)
        {
            game.Run("click " + Home + "Bar/Bar/Course_Btn");
            if (index > 0) game.Run("click " + Chapters + index);
            game.Run("click " + Home + "Coures_Progress/Coures_Button");
        }

        /// <summary>The course tab lists both chapters; the free one opens its sections, each with
        /// its introduction, and its exercises stay locked until the lesson is done; the priced one
        /// opens its purchase page instead, where a section without a trial only offers the chapter,
        /// and the chapter is bought with the account's 20 diamonds.</summary>
        [Fact]
        public void ChaptersAndSectionsOpenAsTheirLocksDecide()
        {
            using (Game game = new Game())
            {
                game.Run("click " + Home + "Bar/Bar/Course_Btn");
                var tab = game.Run("show");
                Assert.Contains(Chapters + "0/0_1 Text \"入门篇\"", tab);
                Assert.Contains(Chapters + "1/1_1 Text \"进阶篇\"", tab);
                Assert.Contains(tab, l => l.StartsWith(Progress) && l.EndsWith("Coures_Finish/num Text \"0/3\""));

                game.Run("click " + Home + "Coures_Progress/Coures_Button");
                var list = game.Run("show");
                Assert.Contains(Select + "Titel/Name Text \"入门篇\"", list);
                Assert.Contains(Sections + "2/2_1 Text \"单元限定法\"", list);
                Assert.Contains(Select + "Begin_Button/Begin_Button_0 Text \"开始学习\"", list);
                game.Run("click " + Sections + "1");
                var second = game.Run("show");
                Assert.Contains(Sections + "1 Toggle on", second);
                Assert.Contains(second, l => l.StartsWith(Select + "Course_Page/Introduce Text \"一个格子排除掉"));
                game.Run("click " + Select + "PatternSelect/Exercise_Btn");
                Assert.Contains(Select + "PatternSelect/Exercise_Btn/Exercise_Btn_0 Text \"习题(0/2)\"", game.Run("show"));
                game.Run("click " + Select + "Exercise_Page/Exercise_View/Viewport/Content/0");
                Assert.Contains(Tip + "\"请先完成本节教程\"", game.Run("show"));
                game.Run("click " + Select + "Titel/return_Button");

                game.Run("click " + Chapters + "1");
                Assert.Contains(Home + "Coures_Progress/Coures_Button/Coures_Button_0 Text \"了解详情\"", game.Run("show"));
                game.Run("click " + Home + "Coures_Progress/Coures_Button");
                var page = game.Run("show");
                Assert.Contains(Purchase + "Titel/Name Text \"进阶篇\"", page);
                Assert.Contains(Purchase + "MoneyAndButton/Money/Money/Num Text \"20\"", page);
                Assert.Contains(Purchase + "zuanshiNum/zuanshiNum_0 Text \"你当前拥有钻石：20\"", page);
                game.Run("click " + Pages + "#2");
                var offer = game.Run("show");
                Assert.Contains("PopUp/TryCourse_Panel(Clone)/BuyKuang/2/Yes Button", offer);
                Assert.DoesNotContain(offer, l => l.StartsWith(Try + "1/"));
                game.Run("click " + Try + "2/No");

                game.Run("click " + Purchase + "MoneyAndButton/BuyBtutton");
                var bought = game.Run("show");
                Assert.Contains(Tip + "\"购买成功\"", bought);
                Assert.Contains(Select + "Titel/Name Text \"进阶篇\"", bought);
                Assert.Contains(Sections + "2/2_1 Text \"X-Wing\"", bought);
                Game.NoExceptions(game);
            }
        }

        /// <summary>A lesson goes step by step (next, back), each step with its title, text, page
        /// and its board: the givens, a blinking answer, candidate marks; past the last step the
        /// lesson ends on Course_Finish_Panel; the server keeps it done, so after a restart the
        /// chapter counts it and the lesson offers 再次学习.</summary>
        [Fact]
        public void ALessonStepByStepEndsAndStaysDoneAfterARestart()
        {
            string url = Game.NoServer();
            string dir = Game.NewDir();
            using (Game.StartServer(url))
            {
                using (Game game = new Game(url, dir))
                {
                    OpenChapter(game, 0);
                    game.Run("click " + Select + "Begin_Button");
                    var first = game.Run("show");
                    Assert.Contains(Lesson + "Titel/Name Text \"数独入门\"", first);
                    Assert.Contains(Tips + "Title Text \"认识数独\"", first);
                    Assert.Contains(Tips + "page Text \"1/5\"", first);
                    Assert.Contains(Digit(1, "3"), first);
                    Assert.DoesNotContain(first, l => l.StartsWith(Cells + "0/"));
                    Assert.DoesNotContain(first, l => l.StartsWith(Tips + "Up_Button"));

                    game.Run("click " + Tips + "Down_Button");
                    game.Run("click " + Tips + "Down_Button");
                    game.Run("click " + Tips + "Up_Button");
                    var row = game.Run("show");
                    Assert.Contains(Tips + "Title Text \"行\"", row);
                    Assert.Contains(Tips + "page Text \"2/5\"", row);
                    game.Run("click " + Tips + "Down_Button");
                    game.Run("click " + Tips + "Down_Button");
                    game.Run("click " + Tips + "Down_Button");
                    var last = game.Run("show");
                    Assert.Contains(Tips + "page Text \"5/5\"", last);
                    Assert.Contains(Tips + "Down_Button/Down_Button_0 Text \"完成\"", last);
                    Assert.Contains(Digit(0, "7"), last);

                    game.Run("click " + Tips + "Down_Button");
                    var end = game.Run("show");
                    Assert.Contains(Finish + "Bar/Share Button", end);
                    Assert.Contains(Finish + "Next Button", end);
                    Assert.Contains(Finish + "CouresAdvertising_Button Button", end);
                    game.Run("click " + Finish + "Bar/Back");
                    Assert.Contains(Select + "Begin_Button/Begin_Button_0 Text \"再次学习\"", game.Run("show"));

                    // 唯一余数法's third step shows the single candidate left in its cell.
                    game.Run("click " + Sections + "1");
                    game.Run("click " + Select + "Begin_Button");
                    game.Run("click " + Tips + "Down_Button");
                    game.Run("click " + Tips + "Down_Button");
                    var single = game.Run("show");
                    Assert.Contains(Tips + "Title Text \"候选数\"", single);
                    Assert.Contains(Mark(10, 8), single);
                    Assert.Single(single, l => l.StartsWith(Cells + "10/Sudoku_Num_10_1/"));
                    Game.NoExceptions(game);
                    game.Run("quit");
                }
                using (Game again = new Game(url, dir))
                {
                    again.Run("click " + Home + "Bar/Bar/Course_Btn");
                    Assert.Contains(again.Run("show"), l => l.StartsWith(Progress) && l.EndsWith("Coures_Finish/num Text \"1/3\""));
                    again.Run("click " + Home + "Coures_Progress/Coures_Button");
                    Assert.Contains(Select + "Begin_Button/Begin_Button_0 Text \"再次学习\"", again.Run("show"));
                    Game.NoExceptions(again);
                }
            }
            Game.DeleteData(dir);
        }

        /// <summary>A lesson's end shares it: Bar/Share opens the share page with the section's
        /// name (its buttons share only on a phone), and return goes back to the lesson's end.</summary>
        [Fact]
        public void ALessonsEndOpensItsSharePage()
        {
            using (Game game = new Game())
            {
                const string Share = "Normal/ShareCourse_Panel(Clone)/";
                OpenChapter(game, 0);
                game.Run("click " + Select + "Begin_Button");
                for (int i = 0; i < 5; i++) game.Run("click " + Tips + "Down_Button");
                game.Run("click " + Finish + "Bar/Share");
                var page = game.Run("show");
                Assert.Contains(Share + "ShareBG/Name Text \"数独入门\"", page);
                Assert.DoesNotContain(page, l => l.StartsWith(Finish));
                game.Run("click " + Share + "AllButton/weixin");
                game.Run("click " + Share + "Titel/return_Button");
                var back = game.Run("show");
                Assert.Contains(Finish + "Bar/Share Button", back);
                Assert.DoesNotContain(back, l => l.StartsWith(Share));
                Game.NoExceptions(game);
            }
        }

        /// <summary>With AI voice on (settings), a step is spoken: the voice button comes back once
        /// the speech is over, and tapping it speaks the step again.</summary>
        [Fact]
        public void TheVoiceButtonSpeaksTheStepAgain()
        {
            using (Game game = new Game())
            {
                game.Run("click " + Home + "Bar/Bar/My_Btn");
                game.Run("click " + Home + "Titel/Setting");
                game.Run("click Normal/Setting_Panel(Clone)/All_Toggle/Viewport/Content/7");
                game.Run("click Normal/Setting_Panel(Clone)/Titel/return_Button");
                OpenChapter(game, 0);
                game.Run("click " + Select + "Begin_Button");
                Assert.DoesNotContain(game.Run("show"), l => l.StartsWith(Tips + "voice_button"));
                game.Run("wait 12");
                Assert.Contains(Tips + "voice_button Button", game.Run("show"));
                game.Run("click " + Tips + "voice_button");
                Assert.DoesNotContain(game.Run("show"), l => l.StartsWith(Tips + "voice_button"));
                Game.NoExceptions(game);
            }
        }

        /// <summary>A lesson of the locked chapter is tried for its 5 diamonds (from the purchase
        /// page) or for a rewarded ad (from the home screen's recommendation); a tried lesson ends
        /// with the offer to buy the chapter, its chapter stays locked, and the 15 diamonds left
        /// don't buy it: NoMoneyUI opens.</summary>
        [Fact]
        public void TrialLessonsForDiamondsOrAnAdLeaveTheChapterLocked()
        {
            using (Game game = new Game())
            {
                OpenChapter(game, 1);
                game.Run("click " + Pages);
                var offer = game.Run("show");
                Assert.Contains(Try + "1/zuanshiNum Text \"5\"", offer);
                Assert.Contains(Try + "1/yourNum Text \"你当前拥有钻石：20\"", offer);
                game.Run("click " + Try + "1/Buy");
                var lesson = game.Run("show");
                Assert.Contains(Lesson + "Titel/Name Text \"区块摒除法\"", lesson);
                Assert.Contains(Tips + "page Text \"1/3\"", lesson);
                for (int i = 0; i < 3; i++) game.Run("click " + Tips + "Down_Button");
                var end = game.Run("show");
                Assert.Contains(Finish + "Next Button", end);
                Assert.DoesNotContain(Finish + "Bar/Share Button", end);
                game.Run("click " + Finish + "Next");
                Assert.Contains(Try + "3/Yes Button", game.Run("show"));
                game.Run("click " + Try + "3/No");
                game.Run("click " + Finish + "Bar/Back");
                game.Run("click " + Purchase + "MoneyAndButton/BuyBtutton");
                Assert.Contains("PopUp/NoMoney_Panel(Clone)/WriteBG/Tips Text \"钻石不足，是否前往充值？\"", game.Run("show"));
                game.Run("click PopUp/NoMoney_Panel(Clone)/WriteBG/Exit");
                game.Run("click " + Purchase + "Titel/return_Button");

                game.Run("click " + Chapters + "1");
                var home = game.Run("show");
                Assert.Contains(Home + "Coures_Progress/Coures_Button/Coures_Button_0 Text \"了解详情\"", home);
                Assert.Contains(Ads + "advertisement1/CouresAdvertising_Button(Clone)_3 Text \"进阶第一课：用区块摒除找到隐藏的数字。\"", home);
                Assert.DoesNotContain(home, l => l.StartsWith(Ads + "advertisement0/"));
                game.Run("click " + Ads + "advertisement1/CouresAdvertising_Button(Clone)_0");
                game.Run("click " + Try + "1/Moive");
                Assert.Contains(Lesson + "Titel/Name Text \"区块摒除法\"", game.Run("show"));
                Game.NoExceptions(game);
            }
        }
    }
}
