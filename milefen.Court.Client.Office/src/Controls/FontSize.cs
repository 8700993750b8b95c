using System.Collections.Generic;

namespace milefen.Court.Client.Office.Controls
{
    /// <summary>
    /// 字号下拉项：中文字号与磅值
    /// </summary>
    public class FontSize
    {
        public string Name { get; set; }

        public float Size { get; set; }

        public static List<FontSize> GetAllSize()
        {
            var list = new List<FontSize>();
            // names and sizes are paired by index, so both arrays must keep the same length and
            // order.
            string[] names = { "初号", "小初", "一号", "小一", "二号", "小二", "三号", "小三", "四号", "小四", "五号", "小五", "六号", "小六", "七号", "八号" };
            float[] sizes = { 42f, 36f, 26f, 24f, 22f, 18f, 16f, 15f, 14f, 12f, 10.5f, 9f, 7.5f, 6.5f, 5.5f, 5f };
            for (int i = 0; i < names.Length; i++)
            {
                list.Add(new FontSize { Name = names[i], Size = sizes[i] });
            }
            // Plain point sizes follow the Chinese ones; a size such as 9 can appear in both
            // parts.
            foreach (var size in new float[] { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 })
            {
                list.Add(new FontSize { Name = size.ToString(), Size = size });
            }
            return list;
        }
    }
}
