using System;
using System.Collections.Generic;

namespace ThemeEngine
{
    /// <summary>
    /// 元素数据: the data source of an item, its current value and the newest values as a history
    /// for charts.
    /// </summary>
    [Serializable]
    public class M_Data
    {
        /// <summary>
        /// 各数据源最大值: a maximum per data name. A chart on that data name uses it instead of
        /// its own maxValue.
        /// </summary>
        public static Dictionary<string, float> MaxVals = new Dictionary<string, float>();

        private string _Value;

        public M_Data(string dataName)
        {
            DataName = dataName;
        }

        public string DataName { get; set; }
        public string SubName { get; set; }
        public int Rate { get; set; }
        /// <summary>
        /// 历史长度: how many of the newest values DataQueue keeps. 0 keeps none.
        /// </summary>
        public int queueLen { get; set; }
        public Queue<string> DataQueue { get; set; } = new Queue<string>();

        /// <summary>
        /// Setting a value also queues it on DataQueue and drops the oldest values beyond queueLen.
        /// </summary>
        public string Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
                DataQueue.Enqueue(value);
                while (DataQueue.Count > queueLen)
                {
                    DataQueue.Dequeue();
                }
            }
        }

        /// <summary>
        /// 旧数据清零: drops the history; the current value stays.
        /// </summary>
        public void ResetValue()
        {
            DataQueue.Clear();
        }

        /// <summary>
        /// The copy gets its own queue holding the same values.
        /// </summary>
        public M_Data Clone()
        {
            M_Data data = (M_Data)MemberwiseClone();
            data.DataQueue = new Queue<string>(DataQueue);
            return data;
        }
    }
}
