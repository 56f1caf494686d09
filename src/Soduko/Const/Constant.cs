/*
 * Gathers shared string keys, numeric settings and version strings in one place, so other code
 * uses a single spelling. All members are const except base_url and NEW_VERSION, which are static
 * fields that can be reassigned while the game runs.
 */
using UnityEngine;
namespace Soduko.Const
{
    public class Constant
    {
        public const string UNITYDATABASE = "sqlite4unity";
        public const string VIP = "vip";
        public const string USER = "user";
        /// <summary>
        /// 用户的授权Token
        /// </summary>
        public const string USER_TOKEN = "user_token";
        public const string USER_SET = "user_set";
        public const string USER_SET_NEW = "user_set_new";
        public const string USER_TIME = "user_time";
        public const string PAY_DATA = "pay_data";
        /// <summary>
        /// BASE_URL is only a key name; the address itself is base_url below. Const values are
        /// copied into referencing code when it is compiled, while a static field like base_url is
        /// read at the moment it is used.
        /// </summary>
        public const string BASE_URL = "base_url";
        public static string base_url = "https://sudoku.example";
        /// <summary>
        /// 答题过程中保存的临时数据的key
        /// </summary>
        public const string AnswerTemporaryData = "AnswerTemporaryData";
        /// <summary>
        /// 关卡编辑器数据
        /// </summary>
        public const string EditorData = "EditorData";
        /// <summary>
        /// 训练营最大难度
        /// </summary>
        public const string TrainingTouzi = "TrainingTouzi";
        public const string TrainingPlaying = "TrainingPlaying";

        /// <summary>
        /// 保存 评估模式 通关时间
        /// </summary>
        public const string GradeTime = "GradeTime";
        public const string ON_OFF_LOG = "On_Off_Log";
        public const string DB_Versions = "DB_Versions";
        public const string OpenDate = "OpenDate";

        public const string KeyValueDB = "KeyValueDB";
        public const string Update_Versions = "Update_Versions";
        /// <summary>
        /// Starts empty and, being static, keeps whatever later code assigns for the rest of the
        /// process.
        /// </summary>
        public static string NEW_VERSION = "";
        //avip时候使用的总toggle数量
        public const int TOGGLENUM = 6;
        /// <summary>
        /// 分类难度的key
        /// </summary>
        public const string prefix = "INVEST_TYPE_";
        //========================数独分类=====================
        public const string zs6 = "zs6";    //简单
        public const string zs30 = "zs30";   //中等
        public const string zs68 = "zs68";   //困难
        public const string zs128 = "zs128";  //残酷
        /// <summary>
        /// These version numbers are plain strings, so string comparison is not numeric ordering:
        /// "1.3.9" sorts after "1.3.22" because '9' is greater than '2'.
        /// </summary>
        public const string VERSION = "1.0.35"; //版本号
        public const string Base_VERSION_IOS = "1.3.22";  //IOS基础版本号
        public const string Base_VERSION_Android = "1.3.21";  //Android基础版本号
    }
}
