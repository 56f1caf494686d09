// Stand-in for the game's server: the course routes (/app/course/...). The course itself (chapters,
// their sections with lesson steps and exercises, the course tab's recommendations) comes from
// data/course.json; each account's part lives here, keyed by Account.UserId: the chapters it
// bought, the trials it paid for and each section's progress (lesson done, exercises done).
// A chapter's price and a trial's price are paid in the account's diamonds; nothing here is sold
// for real money.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The course's statuses the client tells apart: too few diamonds, and a lesson
        /// of a chapter not bought.</summary>
        public const string StatusNoMoney = "withdrawamountmorethanwalletamount";
        public const string StatusLocked = "nounlock";

        class CourseChapter
        {
            public int ChapterId, Level, Order, Price, PriceShown, LockType, Buyers;
            public string Name, CourseId;
            public readonly List<CourseSection> Sections = new List<CourseSection>();
        }

        class CourseSection
        {
            public CourseChapter Chapter;
            /// <summary>The section as the data gives it (name, remark, level, path1, var1..3,
            /// toChapterId, toSectionId, unLockWay), without its steps and exercises.</summary>
            public JsonData Info;
            public string SectionId;
            /// <summary>Diamonds for a trial of the lesson while its chapter is locked; 0: none.</summary>
            public int TrialPrice;
            public JsonData Steps, Exercises;
        }

        /// <summary>One account's progress in one section.</summary>
        class SectionProgress
        {
            public bool LessonDone;
            /// <summary>Exercises done, in order (the next one to play is this index).</summary>
            public int ExercisesDone;
        }

        class CourseState
        {
            public readonly HashSet<int> BoughtChapters = new HashSet<int>();
            public readonly HashSet<string> Tried = new HashSet<string>();
            public readonly Dictionary<string, SectionProgress> Sections = new Dictionary<string, SectionProgress>();
        }

        List<CourseChapter> courseChapters;
        JsonData courseAdvertisement;
        readonly Dictionary<string, CourseState> courseStates = new Dictionary<string, CourseState>();

        partial void RegisterCourseRoutes()
        {
            Route("/app/course/getCourseChapter", GetCourseChapter);
            Route("/app/course/getCourse", GetCourse);
            Route("/app/course/getCourseSection", GetCourseSection);
            Route("/app/course/getCourseSectionStep", GetCourseSectionStep);
            Route("/app/course/getCourseSectionExercise", GetCourseSectionExercise);
            Route("/app/course/saveOrupdateCourseSectionUser", SaveCourseSectionUser);
            Route("/app/course/saveCourseChapterUnlock", SaveCourseChapterUnlock);
            Route("/app/course/tryCourse", TryCourse);
        }

        /// <summary>The course of data/course.json, read at its first use.</summary>
        List<CourseChapter> Course()
        {
            if (courseChapters != null) return courseChapters;
            JsonData data = Data("course.json");
            List<CourseChapter> chapters = new List<CourseChapter>();
            JsonData list = data["chapters"];
            for (int i = 0; i < list.Count; i++)
            {
                JsonData c = list[i];
                chapters.Add(new CourseChapter
                {
                    ChapterId = (int)c["chapterId"],
                    Name = c["name"].ToString(),
                    Level = (int)c["level"],
                    CourseId = c["courseId"].ToString(),
                    Order = (int)c["order"],
                    Price = (int)c["unLockWay"],
                    PriceShown = (int)c["unLockWayShow"],
                    LockType = (int)c["lockType"],
                    Buyers = (int)c["consumptionNum"]
                });
            }
            list = data["sections"];
            for (int i = 0; i < list.Count; i++)
            {
                JsonData s = list[i];
                CourseChapter chapter = chapters.First(c => c.ChapterId.ToString() == s["chapterId"].ToString());
                JsonData info = new JsonData();
                foreach (string key in s.Keys)
                {
                    if (key != "steps" && key != "exercises") info[key] = s[key];
                }
                chapter.Sections.Add(new CourseSection
                {
                    Chapter = chapter,
                    Info = info,
                    SectionId = s["sectionId"].ToString(),
                    TrialPrice = (int)s["unLockWay"],
                    Steps = s["steps"],
                    Exercises = s["exercises"]
                });
            }
            chapters.Sort((a, b) => a.Order.CompareTo(b.Order));
            courseAdvertisement = data["advertisement"];
            return courseChapters = chapters;
        }

        CourseSection FindSection(string sectionId)
        {
            foreach (CourseChapter c in Course())
                foreach (CourseSection s in c.Sections)
                    if (s.SectionId == sectionId) return s;
            return null;
        }

        CourseState CourseStateOf(Account a)
        {
            if (!courseStates.TryGetValue(a.UserId, out CourseState s)) courseStates[a.UserId] = s = new CourseState();
            return s;
        }

        static SectionProgress Progress(CourseState s, string sectionId)
        {
            if (!s.Sections.TryGetValue(sectionId, out SectionProgress p)) s.Sections[sectionId] = p = new SectionProgress();
            return p;
        }

        /// <summary>A free chapter is open to everyone, a priced one once bought.</summary>
        static bool IsUnlocked(CourseState s, CourseChapter c) { return c.Price <= 0 || s.BoughtChapters.Contains(c.ChapterId); }

        /// <summary>Runs a course route for the logged-in caller.</summary>
        JsonData ForCourse(Request req, Func<Account, CourseState, JsonData> handler)
        {
            return ForCaller(req, (a, home) => handler(a, CourseStateOf(a)));
        }

        // ---- chapters and sections ----

        /// <summary>{isShop?} → {chapters:[{chapterId, name, level, courseId, order, status, lockType,
        /// unLock 0/1, unLockWay (price), unLockWayShow, consumptionNum, sectionNum, finishSectionNum,
        /// exerciseNum, finishExerciseNum}]} in the course's order.</summary>
        JsonData GetCourseChapter(Request req)
        {
            return ForCourse(req, (a, s) =>
            {
                JsonData list = EmptyList();
                foreach (CourseChapter c in Course())
                {
                    JsonData item = new JsonData();
                    item["chapterId"] = c.ChapterId;
                    item["name"] = c.Name;
                    item["level"] = c.Level;
                    item["courseId"] = c.CourseId;
                    item["order"] = c.Order;
                    item["status"] = 1;
                    item["lockType"] = c.LockType;
                    item["unLock"] = IsUnlocked(s, c) ? 1 : 0;
                    item["unLockWay"] = c.Price;
                    item["unLockWayShow"] = c.PriceShown;
                    item["consumptionNum"] = c.Buyers;
                    item["sectionNum"] = c.Sections.Count;
                    item["finishSectionNum"] = c.Sections.Count(x => Progress(s, x.SectionId).LessonDone);
                    item["exerciseNum"] = c.Sections.Sum(x => x.Exercises.Count);
                    item["finishExerciseNum"] = c.Sections.Sum(x => Progress(s, x.SectionId).ExercisesDone);
                    list.Add(item);
                }
                return Success("chapters", list);
            });
        }

        /// <summary>→ {advertisement:[{sectionId, chapterId, name, remark, path1, toChapterId,
        /// toSectionId, unLockWay}]}: the course tab's recommended lessons.</summary>
        JsonData GetCourse(Request req)
        {
            return ForCourse(req, (a, s) =>
            {
                Course();
                return Success("advertisement", courseAdvertisement);
            });
        }

        /// <summary>A section for the account: the data's fields with sectionId, chapterId and
        /// courseId, lockType "1" while its chapter is locked, hadFinishCourse "0"/"1" and
        /// hadFinishExercise "0"/"1" (all its exercises done).</summary>
        static JsonData SectionJson(CourseState s, CourseSection x)
        {
            JsonData item = new JsonData();
            foreach (string key in x.Info.Keys) item[key] = x.Info[key];
            item["courseId"] = x.Chapter.CourseId;
            item["lockType"] = IsUnlocked(s, x.Chapter) ? "0" : "1";
            SectionProgress p = Progress(s, x.SectionId);
            item["hadFinishCourse"] = p.LessonDone ? "1" : "0";
            item["hadFinishExercise"] = p.ExercisesDone >= x.Exercises.Count ? "1" : "0";
            return item;
        }

        /// <summary>{chapterId} or {sectionIds:"a,b"} → {sections:[...]} in order; param_error for
        /// an unknown chapter.</summary>
        JsonData GetCourseSection(Request req)
        {
            return ForCourse(req, (a, s) =>
            {
                JsonData list = EmptyList();
                if (req.Str("sectionIds").Length > 0)
                {
                    foreach (string id in req.Str("sectionIds").Split(','))
                    {
                        CourseSection x = FindSection(id.Trim());
                        if (x != null) list.Add(SectionJson(s, x));
                    }
                    return Success("sections", list);
                }
                CourseChapter c = Course().FirstOrDefault(ch => ch.ChapterId.ToString() == req.Str("chapterId"));
                if (c == null) return Status("param_error");
                foreach (CourseSection x in c.Sections) list.Add(SectionJson(s, x));
                return Success("sections", list);
            });
        }

        /// <summary>Whether the account may see the lesson: its chapter is open, or the lesson
        /// has a trial (paid by tryCourse or by a rewarded ad, which only the client sees).</summary>
        static bool MayStudy(CourseState s, CourseSection x) { return IsUnlocked(s, x.Chapter) || x.TrialPrice > 0; }

        /// <summary>{sectionId} → {steps:[{stepId, sectionId, order, status, title, remark, read?,
        /// showInfo}]}; nounlock for a lesson of a locked chapter that has no trial.</summary>
        JsonData GetCourseSectionStep(Request req)
        {
            return ForCourse(req, (a, s) =>
            {
                CourseSection x = FindSection(req.Str("sectionId"));
                if (x == null) return Status("param_error");
                if (!MayStudy(s, x)) return Status(StatusLocked);
                return Success("steps", x.Steps);
            });
        }

        static JsonData ExercisesJson(CourseSection x, JsonData into)
        {
            for (int i = 0; i < x.Exercises.Count; i++) into.Add(x.Exercises[i]);
            return into;
        }

        static JsonData SectionUserJson(CourseState s, CourseSection x)
        {
            SectionProgress p = Progress(s, x.SectionId);
            JsonData u = new JsonData();
            u["sectionId"] = x.SectionId;
            u["hadFinishCourse"] = p.LessonDone ? 1 : 0;
            u["exerciseId"] = p.ExercisesDone;
            return u;
        }

        /// <summary>{sectionId} → {sectionUser:{sectionId, hadFinishCourse, exerciseId}?, exercises}
        /// (sectionUser once the account did anything there; nounlock while the chapter is locked);
        /// {sectionIds:"a,b"} → {sectionUsers:[...], exercises} of all of them.</summary>
        JsonData GetCourseSectionExercise(Request req)
        {
            return ForCourse(req, (a, s) =>
            {
                JsonData exercises = EmptyList();
                JsonData reply = Status("success");
                if (req.Str("sectionIds").Length > 0)
                {
                    JsonData users = EmptyList();
                    foreach (string id in req.Str("sectionIds").Split(','))
                    {
                        CourseSection x = FindSection(id.Trim());
                        if (x == null) continue;
                        if (s.Sections.ContainsKey(x.SectionId)) users.Add(SectionUserJson(s, x));
                        ExercisesJson(x, exercises);
                    }
                    reply["sectionUsers"] = users;
                    reply["exercises"] = exercises;
                    return reply;
                }
                CourseSection one = FindSection(req.Str("sectionId"));
                if (one == null) return Status("param_error");
                if (!IsUnlocked(s, one.Chapter)) return Status(StatusLocked);
                if (s.Sections.ContainsKey(one.SectionId)) reply["sectionUser"] = SectionUserJson(s, one);
                reply["exercises"] = ExercisesJson(one, exercises);
                return reply;
            });
        }

        /// <summary>{sectionId, hadFinishCourse: 1} (the lesson finished) or {sectionId, exerciseId}
        /// (exercises 1..exerciseId done; progress never goes back) → status; nounlock while the
        /// chapter is locked (a trial lesson is not kept). Finishing every lesson and exercise of
        /// the first chapter makes the novice course reward claimable.</summary>
        JsonData SaveCourseSectionUser(Request req)
        {
            return ForCourse(req, (a, s) =>
            {
                CourseSection x = FindSection(req.Str("sectionId"));
                if (x == null) return Status("param_error");
                if (!IsUnlocked(s, x.Chapter)) return Status(StatusLocked);
                SectionProgress p = Progress(s, x.SectionId);
                if (req.Str("hadFinishCourse") == "1") p.LessonDone = true;
                int done = Int(req, "exerciseId", 0);
                if (done > 0) p.ExercisesDone = Math.Max(p.ExercisesDone, Math.Min(done, x.Exercises.Count));
                CourseChapter first = Course()[0];
                if (first.Sections.All(y => Progress(s, y.SectionId).LessonDone && Progress(s, y.SectionId).ExercisesDone >= y.Exercises.Count))
                {
                    FinishNoviceCourse(a);
                }
                return SectionUserReply(s, x);
            });
        }

        static JsonData SectionUserReply(CourseState s, CourseSection x)
        {
            return Success("sectionUser", SectionUserJson(s, x));
        }

        // ---- buying and trials ----

        /// <summary>{chapterId} → status: the chapter bought for its price in diamonds (success,
        /// also when it is free or already bought, then at no cost), or
        /// withdrawamountmorethanwalletamount when the account holds too few.</summary>
        JsonData SaveCourseChapterUnlock(Request req)
        {
            return ForCourse(req, (a, s) =>
            {
                CourseChapter c = Course().FirstOrDefault(ch => ch.ChapterId.ToString() == req.Str("chapterId"));
                if (c == null) return Status("param_error");
                if (IsUnlocked(s, c)) return Status("success");
                if (!AddDiamonds(a, -c.Price)) return Status(StatusNoMoney);
                s.BoughtChapters.Add(c.ChapterId);
                return Status("success");
            });
        }

        /// <summary>{sectionId} → status: a trial of a locked chapter's lesson, paid with its
        /// unLockWay in diamonds (withdrawamountmorethanwalletamount when too few; free once paid or
        /// when the chapter is open); param_error for a lesson without a trial.</summary>
        JsonData TryCourse(Request req)
        {
            return ForCourse(req, (a, s) =>
            {
                CourseSection x = FindSection(req.Str("sectionId"));
                if (x == null || x.TrialPrice <= 0) return Status("param_error");
                if (IsUnlocked(s, x.Chapter) || s.Tried.Contains(x.SectionId)) return Status("success");
                if (!AddDiamonds(a, -x.TrialPrice)) return Status(StatusNoMoney);
                s.Tried.Add(x.SectionId);
                return Status("success");
            });
        }
    }
}
