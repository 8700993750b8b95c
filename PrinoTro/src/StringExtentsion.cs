/*
 * Shortens a string to a byte budget, appending "..." when it is cut.
 */
namespace PrinoTro
{
    public static class StringExtentsion
    {
        /// <summary>
        /// 按字节长度截取字符串
        /// </summary>
        /// <returns></returns>
        public static string CutByteString(this string str, int len)
        {
            string res = string.Empty;
            if (string.IsNullOrEmpty(str)) return res;

            // The decision to cut uses Encoding.Default's byte count, but the loop below counts
            // two per char above 255 and one otherwise.
            var db = System.Text.Encoding.Default.GetByteCount(str); //db是字节长度    
            var strLength = str.Length; //strLength是字符长度    
            var number_index = 0;
            var countCutIndex = 0;
            //如果字节长度大于自定义长度len时打断    
            if (db > len)
            {
                // Reserves three units for "...": "abcdefgh" with len 6 gives len 3, breaks at i=2
                // and returns "abc..."; with len 3 or less the first char already exceeds it and
                // the result is "..." alone.
                len -= 3;
                for (var i = 0; i < strLength; i++)
                {
                    //大于255的字符按两个字节计算，但是此比较方式有缺陷    
                    if (System.Convert.ToInt32(str.ToCharArray()[i]) > 255)
                        number_index += 2;
                    else
                        number_index++;

                    if (number_index > len)
                    {
                        // A wide char that would cross the limit is left out, not split.
                        countCutIndex = i;
                        break;
                    }
                    if (number_index == len)
                    {
                        countCutIndex = i + 1;
                        break;
                    }
                }
                if (countCutIndex >= 0)
                {
                    res = str.Substring(0, countCutIndex);
                    res += "...";
                }
            }
            else
                res = str;
            return res;
        }
    }
}
