using System;
using System.Collections.Generic;
using System.Text;

namespace IxroVo
{
    /// <summary>
    /// Converts between the engine's native strings, values and parameter dictionaries and their
    /// managed counterparts. Values keep their exact boxed type both ways.
    /// </summary>
    public static class WrapperUtil
    {
        public static unsafe string ConvertString(sbyte* str)
        {
            if (str == null)
            {
                return null;
            }
            int len = 0;
            while (str[len] != 0)
            {
                len++;
            }
            return Encoding.UTF8.GetString((byte*)str, len);
        }

        /// <summary>
        /// A zero-terminated UTF-8 copy to pin and hand to the engine; null stays null.
        /// </summary>
        public static byte[] ToNative(string str)
        {
            return str == null ? null : Encoding.UTF8.GetBytes(str + "\0");
        }

        public static unsafe object ConvertObject(Obj* value)
        {
            return value == null ? null : Module1.GetObjValue(value);
        }

        public static unsafe Dictionary<string, object> ConvertParamDict(ParamDictHandle* dict)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            if (dict == null)
            {
                return result;
            }
            int count = Module1.GetParamDictCount(dict);
            for (int i = 0; i < count; i++)
            {
                result[ConvertString(Module1.GetParamDictKey(dict, i))] = ConvertObject(Module1.GetParamDictValue(dict, i));
            }
            return result;
        }

        /// <summary>
        /// The caller owns the returned dictionary and hands it back with ReleaseParamDict.
        /// </summary>
        public static unsafe ParamDictHandle* CreateParamDict(Dictionary<string, object> data)
        {
            ParamDictHandle* dict = Module1.CreateParamDict_Export();
            if (data != null)
            {
                byte* value = stackalloc byte[24];
                foreach (KeyValuePair<string, object> kvp in data)
                {
                    fixed (byte* key = Encoding.UTF8.GetBytes(kvp.Key + "\0"))
                    {
                        Module1.SetObjValue((Obj*)value, kvp.Value);
                        Module1.SetParamDictValue(dict, (sbyte*)key, (Obj*)value);
                        Module1.crw((Obj*)value);
                    }
                }
            }
            return dict;
        }

        public static unsafe void ReleaseParamDict(ParamDictHandle* dict)
        {
            Module1.delete(dict);
        }

        /// <summary>
        /// Writes one line to the engine's log; Level is a LoggingSeverity value.
        /// </summary>
        public static unsafe void OutputLog(int Level, string Message)
        {
            fixed (byte* text = Encoding.UTF8.GetBytes((Message ?? "") + "\0"))
            {
                Module1.PMLog_Output(Level, (sbyte*)text);
            }
        }
    }
}
