/*
 * Keeps growable lists of integers in which each element lives inside an HDModel.SecValueInt32 or
 * SecValueInt64 holder, with one class per width that mirror each other member for member. Callers
 * read by index with a fallback, write or accumulate at an index that may lie past the end, and
 * take a plain List copy. The nested Wrapper turns each holder into a simple Value property, and
 * all list access goes through it. For saving, the holders are flattened to a JSON array of plain
 * numbers and rebuilt as new holders on load.
 */
using ANMiniJSON;
using System;
using System.Collections.Generic;

namespace WELRIRIO
{
    public class ListSecValueInt32 : Save_SerializeObject
    {
        /// <summary>
        /// Backing store; every element is a Wrapper, so each read and write passes through the
        /// holder's Value.
        /// </summary>
        List<Wrapper> my_value_list;

        public ListSecValueInt32()
        {
            my_value_list = new List<Wrapper>();
        }

        /// <summary>
        /// Asks the GetValue extension for the slot with a null fallback and maps that null to
        /// default_value, so a missing index does not throw here; for example a list holding [5]
        /// gives 5 for index 0 and default_value for index 3.
        /// </summary>
        public int GetValue(int index, int default_value = 0)
        {
            var v = my_value_list.GetValue(index, () => null);
            if (v == null) return default_value;
            return v.Value;
        }
        /// <summary>
        /// Same lookup, but the default comes from a delegate that is invoked only when the slot
        /// yields null, so a costly default is never computed when the value exists.
        /// </summary>
        public int GetValue(int index, Util.DelegateParam<int> default_value)
        {
            var v = my_value_list.GetValue(index, () => null);
            if (v == null) return default_value();
            return v.Value;
        }

        /// <summary>
        /// Writes value at index through the list's ReplaceAtSurpress extension; the last lambda
        /// builds each filler Wrapper from padding_value, which becomes a zero delegate when none
        /// is given.
        /// </summary>
        public void ReplaceAtSurpress(int index, int value, Util.DelegateParam<int> padding_value = null)
        {
            if (padding_value==null)
            {
                padding_value = ()=>0;
            }
            my_value_list.ReplaceAtSurpress(index, new Wrapper( value), () => new Wrapper( padding_value()));
        }
        /// <summary>
        /// Variant taking a fixed filler number, captured by the lambda so every filler Wrapper it
        /// builds gets the same value.
        /// </summary>
        public void ReplaceAtSurpress(int index, int value, int padding_value)
        {
            my_value_list.ReplaceAtSurpress(index, new Wrapper(value), () => new Wrapper(padding_value));
        }
        /// <summary>
        /// Pads the list with Wrappers of padding_val until index exists, then replaces that slot
        /// with val applied to its current value, and returns this for chaining. For example with
        /// Count 2, index 4 and padding_val 7, slots 2, 3 and 4 are added as 7 and slot 4 then
        /// becomes val(7).
        /// </summary>
        public ListSecValueInt32 ReplaceAtSurpressFunc(int index, Util.DelegateParam<int, int> val, int padding_val)
        {
            while (my_value_list.Count <= index) my_value_list.Add(new Wrapper(padding_val));
            my_value_list[index].Value = val(my_value_list[index].Value);
            return this;
        }
        /// <summary>
        /// Same as the overload above with zero as the filler, so a freshly created slot hands 0 to
        /// val.
        /// </summary>
        public ListSecValueInt32 ReplaceAtSurpressFunc(int index, Util.DelegateParam<int, int> val )
        {
            while (my_value_list.Count <= index) my_value_list.Add(new Wrapper(0)); ;
            my_value_list[index].Value = val(my_value_list[index].Value);
            return this;
        }

        /// <summary>
        /// Read-modify-write: takes the current value, or 0 when the slot yields nothing, adds
        /// value and writes the sum back; slot 0 holding 5 with Add(0, 3) ends at 8, while an
        /// absent slot 2 with Add(2, 4) ends at 4.
        /// </summary>
        public void Add(int index, int value, Util.DelegateParam<int> padding_value = null)
        {
            if (padding_value == null)
            {
                padding_value = () => 0;
            }
            my_value_list.ReplaceAtSurpress(index, new Wrapper(GetValue(index,()=>0) + value), () => new Wrapper(padding_value()));
        }

        public int Count
        {
            get
            {
                return my_value_list.Count;
            }
        }

        public void Clear()
        {
            my_value_list.Clear();
        }

        /// <summary>
        /// Emits only the plain numbers as a JSON array, such as [5,0,8]; the holder objects
        /// themselves are not part of the output.
        /// </summary>
        public override string Serialize()
        {
            return Json.Serialize(my_value_list.VConvert<Wrapper,int>(v=>v.Value));
        }

        /// <summary>
        /// Clears first so nothing from earlier state mixes with the loaded data, parses the text
        /// of o as a JSON list and converts each entry with ToInt before wrapping it. Any exception
        /// empties the list and returns false.
        /// </summary>
        public override bool DeserializeFrom(object o, string if_fail_use_this_data = "")
        {
            try
            {
                Clear();

                List<object> my_data = Json.Deserialize(o.ToString()) as List<object>;
                var k = my_data.VConvert<object,int>(v=>v.ToInt());

                for (int i = 0; i < k.Count; i++)
                {
                    Wrapper k2 = new Wrapper(k[i]);
                    my_value_list.Add(k2);
                }
            }
            catch (Exception)
            {
                my_value_list.Clear();
                return false;
            }
            return true;

        }

        /// <summary>
        /// The setter pads any gap with zeros through ReplaceAtSurpress; the getter calls the
        /// GetValue extension with no fallback, unlike the GetValue methods above.
        /// </summary>
        public int this[int key]
        {
            get
            {
                return my_value_list.GetValue(key).Value;
            }
            set
            {
                this.ReplaceAtSurpress(key, value, () => 0);
            }
        }


        /// <summary>
        /// The result is a List of ints, which are value types, so editing it does not change the
        /// held Wrappers.
        /// </summary>
        public List<int> ToList()
        {
            return my_value_list.VConvert<Wrapper, int>(v => v.Value);
        }

        /// <summary>
        /// Adapter around one HDModel.SecValueInt32 that exposes it as a plain int Value; the
        /// parameterless constructor starts the holder at 0.
        /// </summary>
        public class Wrapper
        {
            HDModel.SecValueInt32 myval;
            public Wrapper()
            {
                this.myval = HDModel.SecValueInt32.Single(0);
            }
            public Wrapper(int i)
            {
                this.myval = HDModel.SecValueInt32.Single(i);
            }
            public Wrapper(HDModel.SecValueInt32 s)
            {
                this.myval = s.Clone();
            }
            public int Value
            {
                get
                {
                    return this.myval.Value;
                }
                set
                {
                    this.myval.Value = value;
                }
            }
            public override string ToString()
            {
                return this.myval.ToString();
            }

        }
    }


    /// <summary>
    /// 64-bit twin of ListSecValueInt32: the same members and behaviour, using long values, 0L
    /// fillers and SecValueInt64 holders.
    /// </summary>
    public class ListSecValueInt64 : Save_SerializeObject
    {
        List<Wrapper> my_value_list;

        public ListSecValueInt64()
        {
            my_value_list = new List<Wrapper>();
        }

        public long GetValue(int index, long default_value = 0)
        {
            var v = my_value_list.GetValue(index, () => null);
            if (v == null) return default_value;
            return v.Value;
        }
        public long GetValue(int index, Util.DelegateParam<long> default_value)
        {
            var v = my_value_list.GetValue(index, () => null);
            if (v == null) return default_value();
            return v.Value;
        }


        public void ReplaceAtSurpress(int index, long value, Util.DelegateParam<long> padding_value = null)
        {
            if (padding_value == null)
            {
                padding_value = () => 0L;
            }
            my_value_list.ReplaceAtSurpress(index, new Wrapper(value), () => new Wrapper(padding_value()));
        }

        /// <summary>
        /// Fixed-number filler variant; padding_value defaults to 0 here.
        /// </summary>
        public void ReplaceAtSurpress(int index, long value, long padding_value = 0)
        {
            my_value_list.ReplaceAtSurpress(index, new Wrapper(value), () => new Wrapper(padding_value));
        }
        public ListSecValueInt64 ReplaceAtSurpressFunc(int index, Util.DelegateParam<long, long> val, long padding_val)
        {
            while (my_value_list.Count <= index) my_value_list.Add(new Wrapper(padding_val));
            my_value_list[index].Value = val(my_value_list[index].Value);
            return this;
        }
        public ListSecValueInt64 ReplaceAtSurpressFunc(int index, Util.DelegateParam<long, long> val)
        {
            while (my_value_list.Count <= index) my_value_list.Add(new Wrapper(0)); ;
            my_value_list[index].Value = val(my_value_list[index].Value);
            return this;
        }


        /// <summary>
        /// Same read-modify-write as the 32-bit Add, with 0L as the value for an absent slot.
        /// </summary>
        public void Add(int index, long value, Util.DelegateParam<long> padding_value = null)
        {
            if (padding_value == null)
            {
                padding_value = () => 0L;
            }
            my_value_list.ReplaceAtSurpress(index, new Wrapper(GetValue(index, () => 0L) + value), () => new Wrapper(padding_value()));
        }

        public int Count
        {
            get
            {
                return my_value_list.Count;
            }
        }

        public void Clear()
        {
            my_value_list.Clear();
        }

        public override string Serialize()
        {
            return Json.Serialize(my_value_list.VConvert<Wrapper, long>(v => v.Value));
        }

        /// <summary>
        /// Entries are converted with ToInt64, so numbers beyond the 32-bit range are read back as
        /// longs; failure handling matches the 32-bit class.
        /// </summary>
        public override bool DeserializeFrom(object o, string if_fail_use_this_data = "")
        {
            try
            {
                Clear();

                List<object> my_data = Json.Deserialize(o.ToString()) as List<object>;
                var k = my_data.VConvert<object, long>(v => v.ToInt64());

                for (int i = 0; i < k.Count; i++)
                {
                    Wrapper k2 = new Wrapper(k[i]);
                    my_value_list.Add(k2);
                }
            }
            catch (Exception)
            {
                my_value_list.Clear();
                return false;
            }
            return true;

        }

        public long this[int key]
        {
            get
            {
                return my_value_list.GetValue(key).Value;
            }
            set
            {
                this.ReplaceAtSurpress(key, value, () => 0L);
            }
        }

        public List<long> ToList()
        {
            return my_value_list.VConvert<Wrapper, long>(v => v.Value);
        }

        /// <summary>
        /// Adapter around one HDModel.SecValueInt64, exposing it as a long Value.
        /// </summary>
        public class Wrapper
        {
            HDModel.SecValueInt64 myval;
            public Wrapper()
            {
                this.myval = HDModel.SecValueInt64.Single(0);
            }
            public Wrapper(long i)
            {
                this.myval = HDModel.SecValueInt64.Single(i);
            }
            public Wrapper(HDModel.SecValueInt64 s)
            {
                this.myval = s.Clone();
            }
            public long Value
            {
                get
                {
                    return this.myval.Value;
                }
                set
                {
                    this.myval.Value = value;
                }
            }
            public override string ToString()
            {
                return this.myval.ToString();
            }

        }
    }

}
