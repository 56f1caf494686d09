/*
 * Wraps the course endpoints under /app/course as static methods. Each one posts the caller's dict
 * and callback through HttpHelper.Request with the response type "TEXT" and false as the eighth
 * argument. The methods keep no state and return nothing, so results reach the caller only through
 * callback, and any order of calls, such as reading chapters before unlocking one, is left to
 * callers.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Soduko.Service
{
    /// <summary>
    /// 数独教学服务类
    /// </summary>
    public class CourseService
    {
        /// <summary>
        /// 获取介绍
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void getCourse(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/course/getCourse";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// 查询课程章节
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void getCourseChapter(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback, bool isShowLoading = true)
        {
            string path = "/app/course/getCourseChapter";
            // isShowLoading, defaulting to true, is forwarded in the seventh slot, where every
            // other method here passes a literal true. It is the only per-call flag in this class.
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", isShowLoading, false);
        }

        /// <summary>
        /// 查询课程章节学节
        /// </summary>
        /// <param name="mono"></param>
        /// <param name="dict"></param>
        /// <param name="callback"></param>
        public static void getCourseSection(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/course/getCourseSection";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// getCourseSectionStep and getCourseSectionExercise each add a suffix to the path of
        /// getCourseSection.
        /// </summary>
        public static void getCourseSectionStep(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/course/getCourseSectionStep";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }


        public static void getCourseSectionExercise(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/course/getCourseSectionExercise";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// The path keeps the lowercase "up" in saveOrupdateCourseSectionUser; changing its case
        /// changes the path that is sent.
        /// </summary>
        public static void saveOrupdateCourseSectionUser(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/course/saveOrupdateCourseSectionUser";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        /// <summary>
        /// saveCourseChapterUnlock and tryCourse add nothing to dict, so the chapter or course to
        /// act on must already be in it.
        /// </summary>
        public static void saveCourseChapterUnlock(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/course/saveCourseChapterUnlock";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }

        public static void tryCourse(MonoBehaviour mono, Dictionary<string, object> dict, Action<object> callback)
        {
            string path = "/app/course/tryCourse";
            HttpHelper.Request(mono, path, HttpHelper.MethodType.POST, dict, callback, "TEXT", true, false);
        }
    }
}
