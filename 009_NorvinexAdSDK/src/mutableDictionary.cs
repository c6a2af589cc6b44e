/*
 * A string-to-string dictionary that tolerates missing and duplicate keys: reading an absent key
 * gives an empty string, and both indexer writes and Add overwrite an existing entry instead of
 * throwing.
 */
using System.Collections.Generic;

namespace Norvinex.AdSDK
{
	class mutableDictionary : Dictionary<string, string>
                {

                    /// <summary>
                    /// Because these members hide rather than override, code holding it as a
                    /// Dictionary&lt;string, string&gt; gets the base throwing behavior.
                    /// </summary>
                    public new string this[string key]
                    {
                        get
                        {
                            if (base.ContainsKey(key))
                                return base[key];
                            else
                                return string.Empty;
                        }
                        set {
                            if (base.ContainsKey(key))
                                base[key] = value;
                            else
                                base.Add(key, value);
                        }
                    }


                    public new void Add(string key, string value)
                    {

                        if (base.ContainsKey(key))
                            base[key] = value;
                        else
                            base.Add(key, value);
                    }
                }

}
