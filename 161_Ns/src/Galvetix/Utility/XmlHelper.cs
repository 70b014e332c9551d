/*
 * Reads and writes an XML settings file by element name. The constructor resolves the file path
 * once; for AppSetting.xml it copies the default file from the executable folder into a per-user
 * LocalApplicationData folder on first use. Every read and update afterwards reloads that file
 * from disk, and Update saves the whole document back. Lookups search the entire tree by the last
 * name in the given list, so the earlier names are not followed as a path when reading.
 */
using System.Xml.Linq;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Reflection;
using Ns.Common.NsLog;

namespace Galvetix.Utility
{
    public class XmlHelper
    {
        /// <summary>
        /// Resolved file path used by every load and save.
        /// </summary>
        private readonly string _path;

        /// <summary>
        /// Xmlオペレート
        /// </summary>
        /// <param name="path">パス(AppSetting.xmlはAppData/ローカルにコピーされて、そこから読み取る)</param>
        public XmlHelper(string path = "AppSetting.xml")
        {
            // A blank path falls back to the bare file name. That skips the per-user copy, and the
            // name resolves against the current working directory.
            if (string.IsNullOrWhiteSpace(path))
            {
                _path = "AppSetting.xml";
                return;
            }

            // Only this exact name is redirected to the per-user copy; any other path, including a
            // full path to the same file, is used as given.
            if (path == "AppSetting.xml")
            {
                _path = GetAppSettingPath(path);
                return;
            }

            _path = path;
        }

        /// <summary>
        /// Subfolder under LocalApplicationData that holds the per-user settings copy.
        /// </summary>
        private readonly string settingFolderName = "Shalf";
        private string GetAppSettingPath(string path)
        {
            var userName = Environment.UserName;
            // 1. 初期ファイルのパス
            var executableFolderPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)!;

            // 2. ユーザーごとのAppDataパス
            var appDataFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), settingFolderName);

            // 3. フォルダが存在しなければ作成
            if (!Directory.Exists(appDataFolderPath))
            {
                Directory.CreateDirectory(appDataFolderPath);
            }

            // 4. ファイルのパス
            var configFileName = path;
            var initXmlFilePath = Path.Combine(executableFolderPath, configFileName);
            var userSettingXmlPath = Path.Combine(appDataFolderPath, configFileName);

            // 5. ユーザー設定ファイルが存在しない場合は初期ファイルをコピー
            if (!File.Exists(userSettingXmlPath))
            {
                try
                {
                    // An existing per-user file is never replaced, so the user's edits survive
                    // later runs; copying happens only when that file is missing.
                    File.Copy(initXmlFilePath, userSettingXmlPath, overwrite: true);
                }
                catch (IOException)
                {
                    // A missing initial file raises FileNotFoundException, which derives from
                    // IOException, so it also lands here. The bare name is returned, and reads
                    // then resolve against the working directory. Other exceptions, such as denied
                    // access, reach the constructor.
                    return path;
                }
            }

            return userSettingXmlPath;
        }

        /// <summary>
        /// 指定の要素配列から要素を取得する
        /// 取得に失敗した場合は空を返却する
        /// </summary>
        /// <param name="elements"> 要素配列 例:new string[5]{"TOP","MIDDLE","MIDDLE2","MIDDLE3","MIDDLE4"} </param>
        public IEnumerable<XElement> GetElements(IEnumerable<string> elements)
        {
            try
            {
                //ロードしてルート取得
                var root = XDocument.Load(_path).Root ?? throw new Exception("ルートがありません");

                //引数の要素配列から指定した要素を取得 最後に指定した要素を戻り値とする
                IEnumerable<XElement> result = [];
                // Each pass replaces the result, so only the last name counts, and Descendants
                // matches it at any depth. Example: for {"TOP","MIDDLE"} the result is every
                // MIDDLE element in the file, whether or not it sits under TOP. An empty list
                // gives an empty sequence.
                foreach (var element in elements)
                {
                    result = root.Descendants(element);
                }
                return result;
            }
            catch (Exception e)
            {
                NsLogger.Error(e, "要素の取得に失敗しました");
                // A null list, an unreadable file or a file without a root all end here with an
                // empty sequence.
                return [];
            }
        }

        /// <summary>
        /// 指定の要素配列から文字列で返却する
        /// 取得に失敗した場合は空文字を返却する
        /// </summary>
        /// <param name="elements"> 要素配列 例:new string[5]{"TOP","MIDDLE","MIDDLE2","MIDDLE3","MIDDLE4"} </param>
        public string GetString(IEnumerable<string>? elements)
        {
            try
            {
                // The Value of the first match joins all text inside it, children included. No
                // match, or any failure, gives an empty string.
                return GetElements(elements!).FirstOrDefault()?.Value ?? string.Empty;
            }
            catch (Exception e)
            {
                NsLogger.Error(e, "$要素の取得に失敗しました");
                return string.Empty;
            }
        }

        /// <summary>
        /// 要素の更新
        /// 指定した要素をdataに更新する
        /// 要素が存在しない場合は作成して更新する
        /// 更新に失敗した場合はfalse
        /// </summary>
        /// <param name="elements"> 要素配列 例:new string[5]{"TOP","MIDDLE","MIDDLE2","MIDDLE3","MIDDLE4"} </param>
        /// <param name="data">更新する内容</param>
        public bool Update(IEnumerable<string>? elements, string data)
        {
            try
            {
                //ロードしてルート取得
                var root = XDocument.Load(_path).Root ?? throw new Exception("ルートがありません");
                // A null or empty list, or an empty last name, returns false without touching the
                // file.
                var lastElement = elements?.LastOrDefault() ?? string.Empty;
                if (lastElement == string.Empty)
                {
                    return false;
                }

                //指定した要素を取得 存在しない場合は作成して更新する　そうでなければそのまま入力後更新
                var element = root.Descendants(lastElement).FirstOrDefault();
                // The existing element is found by the last name at any depth, as in GetElements.
                if (element == null)
                {
                    // When the target is missing, the whole chain of names is built fresh and
                    // appended under the root, even if some outer elements already exist. Example:
                    // for {"A","B"} with an existing A but no B, a second A holding B is added.
                    XElement? firstLayer= null, currentLayer = null;
                    foreach(var newElement in elements!)
                    {
                        if(firstLayer is null) 
                        { 
                            firstLayer = new XElement(newElement); 
                            currentLayer = firstLayer; 
                        }
                        else 
                        {
                            var newLayer = new XElement(newElement);
                            currentLayer!.Add(newLayer);
                            currentLayer = newLayer;
                        }
                    }
                    currentLayer!.Value = data;
                    root!.Add(firstLayer);
                }
                else
                {
                    // Setting Value replaces any child elements with the new text.
                    element.Value = data;
                }

                //更新を保存
                root.Save(_path);
                return true;
            }
            catch (Exception e)
            {
                // Load and save failures are logged and reported as false.
                NsLogger.Error(e, "要素の更新に失敗しました");
                return false;
            }
        }

    }
}
