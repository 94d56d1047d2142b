/*
 * Holds shared game constants plus helpers for showing and comparing very large numbers stored as
 * BigInteger. UnitChange turns a digit string into a short value with a letter unit. IsLargeThan
 * ranks those unit letters by the order built in the static constructor. GetBigIntegerProgress
 * gives a cur/total ratio that stays within decimal range.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Numerics;

namespace Mytools
{
    public static class Global
    {
        public const int ALL_LEVELS = 12;
        public const int EVERY_SCENE_PROP = 9;
        public const int EVERY_SCENE_CLOTHES = 3;
        public const int EVERY_SCENE_TOOLS = 3;

      
       
        /// <summary>
        /// Equals 5 × 10^25, half of the largest threshold UnitChange uses; progress scaling brings
        /// values down toward it.
        /// </summary>
        public static readonly BigInteger MAX_HALF = BigInteger.Divide(BigInteger.Parse("100000000000000000000000000"), 2);
        public static readonly string AD_NOT_READY = "广告未准备好";
        private static List<char> UNITS;

        /// <summary>
        /// The list order is the ranking IsLargeThan uses: space for plain numbers, then K, M and A
        /// to I.
        /// </summary>
        static Global()
        {
            var list = new List<char>();
            list.Add(' ');
            list.Add('K');
            list.Add('M');
            list.Add('A');
            list.Add('B');
            list.Add('C');
            list.Add('D');
            list.Add('E');
            list.Add('F');
            list.Add('G');
            list.Add('H');
            list.Add('I');
            UNITS = list;
        }
        /// <summary>
        /// Integer division keeps two extra digits, which are then divided by 100, so the result is
        /// truncated, not rounded. For example, "12345678" is at least 1000000; dividing by 10000
        /// gives 1234, which formats as "12.34M". An empty string returns "-1", values below 10000
        /// (including negatives) come back unchanged, and a non-numeric string makes
        /// BigInteger.Parse throw.
        /// </summary>
        public static string UnitChange(string num)
        {
            if (num == "")
            {
                return "-1";
            }
            BigInteger A = BigInteger.Parse(num);
            if (A >= BigInteger.Parse("100000000000000000000000000")) //I
            {
                float a = (float)(A / BigInteger.Parse("10000000000000000000000"));
                return string.Format("{0:F}I", a / 100f);
            }
            else if (A >= BigInteger.Parse("1000000000000000000000000")) //I
            {
                float a = (float)(A / BigInteger.Parse("10000000000000000000000"));
                return string.Format("{0:F}I", a / 100f);
            }
            else if (A >= BigInteger.Parse("10000000000000000000000")) //H
            {
                float a = (float)(A / BigInteger.Parse("100000000000000000000"));
                return string.Format("{0:F}H", a / 100f);
            }
            else if (A >= BigInteger.Parse("100000000000000000000")) //G
            {
                float a = (float)(A / BigInteger.Parse("1000000000000000000"));
                return string.Format("{0:F}G", a / 100f);
            }
            else if (A >= BigInteger.Parse("1000000000000000000")) //F
            {
                float a = (float)(A / BigInteger.Parse("10000000000000000"));
                return string.Format("{0:F}F", a / 100f);
            }
            else if (A >= BigInteger.Parse("10000000000000000")) //E
            {
                float a = (float)(A / BigInteger.Parse("100000000000000"));
                return string.Format("{0:F}E", a / 100f);
            }
            else if (A >= BigInteger.Parse("100000000000000")) //D
            {
                float a = (float)(A / BigInteger.Parse("1000000000000"));
                return string.Format("{0:F}D", a / 100f);
            }
            else if (A >= BigInteger.Parse("1000000000000")) //C
            {
                float a = (float)(A / BigInteger.Parse("10000000000"));
                return string.Format("{0:F}C", a / 100f);
            }
            else if (A >= BigInteger.Parse("10000000000")) //B
            {
                float a = (float)(A / BigInteger.Parse("100000000"));
                return string.Format("{0:F}B", a / 100f);
            }
            else if (A >= BigInteger.Parse("100000000")) //A
            {
                float a = (float)(A / BigInteger.Parse("1000000"));
                return string.Format("{0:F}A", a / 100f);
            }
            else if (A >= BigInteger.Parse("1000000")) //M
            {
                float a = (float)(A / BigInteger.Parse("10000"));
                return string.Format("{0:F}M", a / 100f);
            }
            else if (A >= BigInteger.Parse("10000")) //K
            {
                float a = (float)(A / BigInteger.Parse("10"));
                return string.Format("{0:F}K", a / 100f);
            }
            else
                return num;
        }

        public static bool IsLargeThan(this char origin,char other)
        {
            
            int index0 = UNITS.FindIndex((c) => c == origin);
            int index1 = UNITS.FindIndex((c) => c == other);
            // An unknown letter is only logged; the comparison still runs with index -1, so that
            // letter ranks below every listed unit.
            if(index0 == -1 || index1 == -1)
            {
                Debug.LogError($"can't compare {origin} and {other}");
            }
            return index0 > index1;
        }

        public static float GetBigIntegerProgress(BigInteger cur,BigInteger total)
        {
            
            // Scaling happens only when both values exceed MAX_HALF; a large total with a small
            // cur is converted to decimal unscaled.
            if (cur > MAX_HALF&&total > MAX_HALF)
            {
                //同除一个数，让总数落在 MAX_HALF 以内又不丢精度
                var divisor = total / MAX_HALF + 1;
                cur /= divisor;
                total /= divisor;
            }
            var ret = (decimal)cur / (decimal)total;
            // Rounds the ratio to four decimals by formatting and reparsing, so 0.123456 becomes
            // 0.1235; a zero total throws on the division above.
            ret = decimal.Parse(ret.ToString("#0.0000"));
            return (float)ret;
        }
        
       
    }
}
