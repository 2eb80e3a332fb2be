// The game's helper functions (namespace XUtils): time text, date parsing, float tests and instantiating under a parent.
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

namespace XUtils
{
    public static class Tools
    {
        private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// "2020-05-01-0-0-0" 形式的时间（UTC）转为1970年起的秒数
        /// </summary>
        public static long convertDateTimeToSecond(string time)
        {
            if (string.IsNullOrEmpty(time))
            {
                return 0;
            }
            string[] parts = Regex.Split(time.Trim(), @"\D+");
            int[] values = new int[6];
            int count = 0;
            for (int i = 0; i < parts.Length && count < 6; i++)
            {
                if (parts[i].Length > 0)
                {
                    values[count++] = int.Parse(parts[i]);
                }
            }
            if (count < 3)
            {
                return 0;
            }
            DateTime date = new DateTime(values[0], values[1], values[2], values[3], values[4], values[5], DateTimeKind.Utc);
            return (long)(date - epoch).TotalSeconds;
        }

        public static long ConvertDateTimeToTimeStamp(DateTime time)
        {
            return new DateTimeOffset(time).ToUnixTimeSeconds();
        }

        /// <summary>
        /// 秒数转为 天 时 分
        /// </summary>
        public static string convertSecondToDHMTime(long second)
        {
            if (second < 0)
            {
                second = 0;
            }
            long day = second / KeyDatas.ONE_DAY_SECONDS;
            long hour = second % KeyDatas.ONE_DAY_SECONDS / 3600;
            long minute = second % 3600 / 60;
            return string.Format("{0}d {1:D2}h {2:D2}m", day, hour, minute);
        }

        /// <summary>
        /// 毫秒转为 时:分:秒
        /// </summary>
        public static string convertToHourTime(int millisecond)
        {
            if (millisecond < 0)
            {
                millisecond = 0;
            }
            int second = millisecond / 1000;
            return string.Format("{0:D2}:{1:D2}:{2:D2}", second / 3600, second % 3600 / 60, second % 60);
        }

        /// <summary>
        /// 毫秒转为 分:秒:百分秒
        /// </summary>
        public static string convertToMinuteTime(int millisecond)
        {
            if (millisecond < 0)
            {
                millisecond = 0;
            }
            return string.Format("{0:D2}:{1:D2}:{2:D2}", millisecond / 60000, millisecond / 1000 % 60, millisecond % 1000 / 10);
        }

        /// <summary>
        /// 最小公倍数
        /// </summary>
        public static int lcm(int a, int b)
        {
            if (a == 0 || b == 0)
            {
                return 0;
            }
            int x = Math.Abs(a);
            int y = Math.Abs(b);
            while (y != 0)
            {
                int t = x % y;
                x = y;
                y = t;
            }
            return Math.Abs(a) / x * Math.Abs(b);
        }

        public static bool FloatEqual(float a, float b, float epsilon)
        {
            return Math.Abs(a - b) < epsilon;
        }

        /// <summary>
        /// 两个数符号是否相同
        /// </summary>
        public static bool FloatFlagEqual(float a, float b)
        {
            return Math.Sign(a) == Math.Sign(b);
        }

        /// <summary>
        /// 从上往下看（y轴向上），点是否在方向为lineDir、过原点的直线左侧
        /// </summary>
        public static bool checkPointOnTheLeftOFLine(Vector3 lineDir, Vector3 point)
        {
            return lineDir.z * point.x - lineDir.x * point.z < 0;
        }

        public static GameObject Instantiate(Object original, Transform parent, Vector3 localPosition)
        {
            GameObject go = toGameObject(Object.Instantiate(original, parent, false));
            go.transform.localPosition = localPosition;
            return go;
        }

        public static GameObject Instantiate(Object original, Transform parent, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
        {
            GameObject go = Instantiate(original, parent, localPosition);
            go.transform.localRotation = localRotation;
            go.transform.localScale = localScale;
            return go;
        }

        public static GameObject instantiateUI(Object original, Transform parent)
        {
            return toGameObject(Object.Instantiate(original, parent, false));
        }

        public static RectTransform instantiateGuideUI(RectTransform original, Transform parent, bool worldPositionStays)
        {
            return Object.Instantiate(original, parent, worldPositionStays);
        }

        private static GameObject toGameObject(Object obj)
        {
            GameObject go = obj as GameObject;
            return go != null ? go : ((Component)obj).gameObject;
        }
    }
}
