/*
 * A growable list of floats, each held in a Wrapper around HDModel.SecValueFloat and saved as a
 * JSON array of plain numbers. Reads by index fall back to a default, either fixed or from a
 * delegate, when no entry comes back. Writes through ReplaceAtSurpress, ReplaceAtSurpressFunc, Add
 * and the indexer setter pad the list with filler entries up to the target index. ToList and
 * Serialize expose only the unwrapped values.
 */
using System;
using System.Collections.Generic;

namespace WELRIRIO
{
    public class ListSecValueFloat : Save_SerializeObject
    {
        List<Wrapper> my_value_list;

        public class Wrapper
        {
            HDModel.SecValueFloat myval;

            /// <summary>
            /// Instance wrapper
            /// </summary>
            public Wrapper()
            {
                myval = HDModel.SecValueFloat.Single(0);
            }
            /// <summary>
            /// Instance wrapper
            /// </summary>
            public Wrapper(float i)
            {
                myval = HDModel.SecValueFloat.Single(i);
            }

            /// <summary>
            /// Instance wrapper
            /// </summary>
            public Wrapper(HDModel.SecValueFloat s)
            {
                myval = s.Clone();
            }

            public float Value { get { return myval.Value; } set { myval.Value = value; } }

            public override string ToString()
            {
                return myval.ToString();
            }
        }

        /// <summary>
        /// Constructor of Serialize Object
        /// </summary>
        public ListSecValueFloat()
        {
            my_value_list = new List<Wrapper>();
        }

        /// <summary>
        /// Get the value from the list
        /// </summary>
        public float GetValue(int index, float default_value = 0)
        {
            // The lookup's fallback factory returns null, and a null result is treated as missing,
            // giving default_value.
            var n = my_value_list.GetValue(index, () => { return null; });
            if (n == null)
            {
                return default_value;
            }

            return n.Value;
        }

        public float GetValue(int index, Util.DelegateParam<float> default_value)
        {
            var n = my_value_list.GetValue(index, () => { return null; });
            if (n == null)
            {
                return default_value.Invoke();
            }

            return n.Value;
        }

        public void ReplaceAtSurpress(int index, float value, Util.DelegateParam<float> padding_value = null)
        {
            // Without a padding delegate, gap entries are filled with 0.
            if (padding_value == null) { padding_value = () => { return 0; }; }
            my_value_list.ReplaceAtSurpress(index, new Wrapper(value), () => { return new Wrapper(padding_value.Invoke()); });
        }

        public void ReplaceAtSurpress(int index, float value, float padding_value = 0)
        {
            my_value_list.ReplaceAtSurpress(index, new Wrapper(value), () => { return new Wrapper(padding_value); });
        }


        public ListSecValueFloat ReplaceAtSurpressFunc(int index, Util.DelegateParam<float, float> val, float padding_val)
        {
            // Appends padding until the index exists. With Count 2, index 4, padding 5 and val = x
            // => x + 1, three entries are added (indices 2, 3 and 4), and index 4 ends up as 6.
            while (my_value_list.Count <= index) { my_value_list.Add(new Wrapper(padding_val)); }
            my_value_list[index].Value = val.Invoke(my_value_list[index].Value);
            return this;
        }
        public ListSecValueFloat ReplaceAtSurpressFunc(int index, Util.DelegateParam<float, float> val)
        {
            while (my_value_list.Count <= index) { my_value_list.Add(new Wrapper(0f)); }
            my_value_list[index].Value = val.Invoke(my_value_list[index].Value);
            return this;
        }

        public void Add(int index, float value, Util.DelegateParam<float> padding_value = null)
        {
            if (padding_value == null) { padding_value = () => { return 0; }; }
            // Reads the current value (0 if absent), adds value and writes the sum back, so Add(3,
            // 2) on an empty list leaves index 3 holding 2.
            my_value_list.ReplaceAtSurpress(index, new Wrapper(this.GetValue(index, () => { return 0; }) + value), () => { return new Wrapper(padding_value.Invoke()); });
        }

        /// <summary>
        /// Same as list.count
        /// </summary>
        public int Count
        {
            get
            {
                return my_value_list.Count;
            }
        }

        public void Clear()
        {
            this.my_value_list.Clear();
        }
        public override string Serialize()
        {
            return ANMiniJSON.Json.Serialize(my_value_list.VConvert((Wrapper v) => { return v.Value; }));
        }

        public override bool DeserializeFrom(object o, string if_fail_use_this_data = "")
        {
            try
            {
                // Cleared inside the try; on any exception the list is emptied again, so a bad
                // payload loads as empty while the method still returns true.
                Clear();
                var ret = ANMiniJSON.Json.Deserialize(o.ToString()) as List<object>;

                // Each decoded element is converted through ToFloat before being wrapped.
                var real_float_list = ret.VConvert((object v) => { return v.ToFloat(0); });
                for (int i = 0; i < real_float_list.Count; ++i)
                {
                    var n = new Wrapper(real_float_list[i]);
                    this.my_value_list.Add(n);
                }
            }
            catch (Exception)
            {
                this.my_value_list.Clear();
            }
            return true;
        }

        /// <summary>
        /// Operator[] Redefined 
        /// </summary>
        public float this[int key]
        {
            get
            {
                // The getter calls the list extension with no fallback, while the setter pads
                // missing indices with 0 through ReplaceAtSurpress.
                return this.my_value_list.GetValue(key).Value;
            }

            set
            {
                this.ReplaceAtSurpress(key, value, () => { return 0f; });
            }
        }

        public List<float> ToList()
        {
            return my_value_list.VConvert((Wrapper v) => { return v.Value; });
        }
    }
}
