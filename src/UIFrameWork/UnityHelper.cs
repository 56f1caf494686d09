/*
 * Finds a named path of children anywhere under a parent. At each level it tries every child as
 * the start of the whole path before descending into any child. For example, "Titel/Name" matches
 * a Titel with a direct child Name at any depth.
 */
using UnityEngine;

namespace UIFrameWork
{
    public class UnityHelper
    {
        /// <summary>
        /// 查找子物体: the path is looked for under parent at any depth; the first match in
        /// hierarchy order wins. When none exists, parent.Find(path) is returned.
        /// </summary>
        public static Transform Find(Transform parent, string path)
        {
            // For example, "Titel/return_Button" splits into ["Titel", "return_Button"].
            Transform found = FindDeep(parent, path.Split('/'));
            return found != null ? found : parent.Find(path);
        }

        static Transform FindDeep(Transform parent, string[] parts)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform match = FindExact(parent.GetChild(i), parts, 0);
                if (match != null)
                {
                    return match;
                }
            }
            // Runs only after no direct child started a full match. Deeper levels are searched one
            // child at a time, so the search is not strictly level by level.
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform match = FindDeep(parent.GetChild(i), parts);
                if (match != null)
                {
                    return match;
                }
            }
            return null;
        }

        /// <summary>
        /// Each part must be the name at the next level down. When several siblings share a name,
        /// the search tries each of them in turn.
        /// </summary>
        static Transform FindExact(Transform node, string[] parts, int index)
        {
            if (node.name != parts[index])
            {
                return null;
            }
            if (index == parts.Length - 1)
            {
                return node;
            }
            for (int i = 0; i < node.childCount; i++)
            {
                Transform match = FindExact(node.GetChild(i), parts, index + 1);
                if (match != null)
                {
                    return match;
                }
            }
            return null;
        }
    }
}
