using BRITEZA.IDataProvision.DataInterface;

namespace BRITEZA.CoreManagement
{
    internal sealed class HorizontalCalcFunctions
    {

        #region 横向统计函数

        /// <summary>
        /// 计算股票数
        /// </summary>
        public static int CalcStockNum(float[] numbers)
        {
            int num = 0;
            for (int i = 0; i < numbers.Length; i++ )
            {
                if(float.IsNaN(numbers[i]))
                { continue; }
                if (numbers[i] != 0)
                {
                    num++;
                }
            }
            return num;
        }
        public static float Sum(float[] numbers)
        {
            float result = 0;
            for (int i = 0; i < numbers.Length; i++)
            {
                if (float.IsNaN(numbers[i]))
                { continue; }
                result += numbers[i];
            }
            return result;
        }
        public static float Average(float[] numbers)
        {
            float result = 0;
            int NumOfValid = 0;
            for (int i = 0; i < numbers.Length; i++)
            {
                if (float.IsNaN(numbers[i]))
                {
                    continue; 
                }
                // Zeros count as valid here, unlike in CalcStockNum. An empty or all-NaN array
                // returns 0.
                NumOfValid++;
                result += numbers[i];
            }
            return NumOfValid == 0 ? 0 : (result / NumOfValid);
        }
        public static float Max(float[] numbers)
        {
            float result = float.NaN;
            for (int i = 0; i < numbers.Length; i++)
            {
                // Result stays NaN until a non-NaN value is read; a later NaN loses every
                // comparison and is skipped. An empty or all-NaN array returns NaN.
                if (float.IsNaN(result)) result = numbers[i];
                result = numbers[i] > result ? numbers[i] : result;
            }
            return result;
        }
        public static float Min(float[] numbers)
        {
            float result = float.NaN;
            for (int i = 0; i < numbers.Length; i++)
            {
                // NaN is skipped the same way as in Max.
                if (float.IsNaN(result)) result = numbers[i];
                result = numbers[i] < result ? numbers[i] : result;
            }
            return result;
        }
        public static float StockNumPercent(float[] numbers)
        {
            // The denominator counts every entry, NaN included, so 4 non-zero values among 10
            // entries give 0.4. An empty array gives 0/0, which is NaN.
            float total = numbers.Length;
            float num = CalcStockNum(numbers);
            return num / total;
        }

        #endregion

    }
}
