/*
 * Holds localized strings loaded from JSON, grouped as group to key to text, plus an optional
 * sensitive-word table. parse replaces the whole string table, and getText and the getReplaceTxt
 * overloads read from it and fill $0, $1 placeholders from their arguments. The sensitive-word
 * calls go through a SensitiveTable that exists only after InitSensitive with non-empty text or
 * after ReInitSensitive; until then, filtering returns its input unchanged. SensitiveTable indexes
 * '|'-separated words by their first character, so a scan tries only the words whose first
 * character matches the current position.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.Text.RegularExpressions;
using System;

namespace Galletor.Hunter.Framework.Language
{
    /// <summary>
    /// 语言系统
    /// </summary>
    public class LanguageSystem : Common.Singleton<LanguageSystem>
    {

        //-------------------
        //Key-Value组
        //-------------------

        //所有
        private Dictionary<string, Dictionary<string, string>> _group;

        //敏感字符
        private SensitiveTable _sensitiveTable;

        public LanguageSystem()
        {
            _group = new Dictionary<string, Dictionary<string, string>>();
        }

        /// <summary>
        /// 解析文本
        /// </summary>
        /// <param name="text"></param>
        public void parse(string text)
        {
            //清除之前保存过的数据
            _group.Clear();
            //解析Json内容
            JsonData jsonData = JsonMapper.ToObject(text);
            // The top level must be a JSON object whose values are objects, and each value in a
            // group is turned into a string with JsonData.ToString. The table is cleared before
            // parsing, so a parse that throws leaves it empty or only partly filled.
            IDictionary dictionary = jsonData;
            foreach (string groupKey in dictionary.Keys)
            {
                Dictionary<string, string> keyValue = new Dictionary<string, string>();

                JsonData groupJson = jsonData[groupKey];
                IDictionary groupDictionary = groupJson;
                foreach (string valueKey in groupDictionary.Keys)
                {
                    var value = groupJson[valueKey].ToString();
                    keyValue.Add(valueKey, value);
                }
                _group.Add(groupKey, keyValue);
            }
        }



        /// <summary>
        /// 文本
        /// 根据文本组和关键字获取文本
        /// </summary>
        /// <param name="group"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public string getText(string group, string key)
        {
            // A missing group or key is logged and returned as "group - key", so the caller always
            // gets a displayable string. For example, ("ui", "ok") gives "ui - ok".
            if (!_group.ContainsKey(group))
            {
                Galletor.Framework.Log.MLogger.LogError("找到不到文案 group: " + group + ", key: " + key);
                return group + " - " + key;
            }

            Dictionary<string, string> keyValue = _group[group];
            if (!keyValue.ContainsKey(key))
            {
                Galletor.Framework.Log.MLogger.LogError("找到不到文案 group: " + group + ", key: " + key);
                return group + " - " + key;
            }
            string str = keyValue[key];

            // A doubled backslash followed by n or r, as stored in the text, becomes a real
            // newline or carriage return.
            str = str.Replace("\\\\n", "\n").Replace("\\\\r", "\r");

            return str;
        }
        /// <summary>
        /// 替换指定文字串中的文字
        /// </summary>
        /// <param name="match"></param>
        /// <param name="txt"></param>
        /// <param name="replaceTxt"></param>
        /// <returns></returns>
        private string replaceString(Match match, string txt, string replaceTxt)
        {
            //替换之前的文字
            string before = txt.Substring(0, match.Index);
            //替换之后的文字
            string after = txt.Substring(match.Index + match.Value.Length);

            // The matched span is cut out and replaceTxt spliced in. For "abcXYZdef" with a match
            // "XYZ" at index 3, the result is "abc" + replaceTxt + "def".
            return before + replaceTxt + after;
        }
        /// <summary>
        /// 数组方式传入，进行文字替换
        /// 各个字符串里面用$0,$1来标记
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public string getReplaceTxt(string txt, params object[] list)
        {
            // Placeholders are filled in index order from each argument's ToString, and a
            // placeholder with no matching argument stays as written.
            for (int i = 0; i < list.Length; i++)
            {
                string replaceTxt = list[i].ToString();

                txt = txt.Replace("$" + i, replaceTxt);
            }
            return txt;
        }

        /// <summary>
        /// 快速获取替换过$0,$1.......的文字
        /// </summary>
        /// <param name="group"></param>
        /// <param name="key"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public string getReplaceTxt(string group, string key, params object[] list)
        {
            // The text comes from getText, so a missing entry still returns the "group - key"
            // fallback.
            string txt = getText(group, key);
            for (int i = 0; i < list.Length; i++)
            {
                string replaceTxt = list[i].ToString();

                txt = txt.Replace("$" + i, replaceTxt);
            }
            return txt;
        }

        public void InitSensitive(string text)
        {
            // Null or empty text keeps the existing table; otherwise a fresh table replaces it.
            if (string.IsNullOrEmpty(text)) return;
            _sensitiveTable = new SensitiveTable();
            _sensitiveTable.Init(text);
        }

        public void ReInitSensitive(string text)
        {
            // Unlike InitSensitive, empty text is passed on here. That empties the existing table,
            // because Init clears it and then skips empty words.
            if (_sensitiveTable == null)
                _sensitiveTable = new SensitiveTable();
            _sensitiveTable.Init(text);
        }
        
        /// <summary>
        /// 敏感字符过滤 替换成**
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string FilterSensitive(string str)
        {
            if (_sensitiveTable == null)
                return str;
            return _sensitiveTable.Filter(str);
        }

        /// <summary>
        /// 查找字符串中第一个敏感字符
        /// </summary>
        /// <returns></returns>
        public string GetSensitiveString(string str)
        {
            // Returns null when no table is set, while the table returns an empty string when
            // nothing matches, so callers can tell the two cases apart.
            if (_sensitiveTable == null) return null;
            return _sensitiveTable.GetSensitiveString(str);
        }
    }
}

/// <summary>
/// 敏感字管理
/// </summary>
public class SensitiveTable
{
    /// <summary>
    /// Maps each first character to every word that starts with it, in the order the words were
    /// listed.
    /// </summary>
    protected Dictionary<char, List<string>> m_dictSensitives = new Dictionary<char, List<string>>();

    /// <summary>
    /// 初始化敏感字库
    /// </summary>
    public void Init(string txt)
    {
        // Words are separated by '|'. Empty entries from doubled or trailing separators are
        // skipped, but the logged count still includes them.
        string[] arrayWords = txt.Split('|');
        m_dictSensitives.Clear();
        for (int i = 0; i < arrayWords.Length; ++i)
        {
            string word = arrayWords[i];
            if (string.IsNullOrEmpty(word))
                continue;
            List<string> wordSensitives = null;
            if (!m_dictSensitives.TryGetValue(word[0], out wordSensitives))
            {
                wordSensitives = new List<string>();
                m_dictSensitives[word[0]] = wordSensitives;
            }
            wordSensitives.Add(word);
        }
        Galletor.Framework.Log.MLogger.Log("敏感词库初始化完毕，词条数：" + arrayWords.Length);
    }

    /// <summary>
    /// 过滤敏感字符
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public string Filter(string str)
    {
        // Null or empty input gives an empty string, not null.
        if (string.IsNullOrEmpty(str))
            return string.Empty;
     
        List<string> wordSensitives = null;
        for (int i = 0; i < str.Length; ++i)
        {
            if (!m_dictSensitives.TryGetValue(str[i], out wordSensitives))
                continue;
            // At each position whose character starts some word, the words in that bucket are
            // tried in list order, and the first match is replaced everywhere in the string with
            // "**". Example: with words "ab|abc", the input "xabc" gives "x**c", because "ab" is
            // listed first. Scanning then carries on over the modified string.
            string checker = str.Substring(i);
            for (int j = 0; j < wordSensitives.Count; ++j)
            {
                if (!checker.StartsWith(wordSensitives[j]))
                    continue;
                str = str.Replace(wordSensitives[j], "**");
                break;
            }
        }
        return str;
    }

    /// <summary>
    /// 查找字符串中第一个敏感字符
    /// </summary>
    /// <returns></returns>
    public string GetSensitiveString(string str)
    {
        if (string.IsNullOrEmpty(str))
            return string.Empty;

        List<string> wordSensitives = null;
        for (int i = 0; i < str.Length; ++i)
        {
            if (!m_dictSensitives.TryGetValue(str[i], out wordSensitives))
                continue;
            // Returns the first listed word that matches at the earliest position; for example,
            // words "cd|ab" in "abcd" give "ab". Returns an empty string when nothing matches.
            string checker = str.Substring(i);
            for (int j = 0; j < wordSensitives.Count; ++j)
            {
                if (!checker.StartsWith(wordSensitives[j]))
                    continue;
                return wordSensitives[j];
            }
        }
        return string.Empty;
    }
}
