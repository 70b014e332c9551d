/*
 * Conversion helpers, modal loading-dialog wrappers and a DataTable diff used by the grant
 * screens. Each loading wrapper creates a WaitForm, sets its message and an async operation that
 * waits 100 ms and then runs the caller's delegate, shows it modally, and afterwards rethrows any
 * exception the form recorded in OperationException. The parent argument is taken by every wrapper
 * but not used. GetDifferenceRows left-joins the new table to the old one on key columns and keeps
 * rows that are new or changed.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ns.Spread;

namespace Ns.Controls.DB.UI.GrantJgy
{
    public static class Util
    {
        /// <summary>
        /// Object⇒stringへ変換
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ObjectToString(object obj)
        {
            // Only real string instances pass through; DBNull, null, numbers and other types all
            // give "", so 5 becomes "" rather than "5".
            string returnValue = "";
            if (obj != null)
            {
                if (obj.GetType() == typeof(string))
                {
                    returnValue = (string)obj;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Object⇒Boolへ変換
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool ObjectToBool(object obj)
        {
            // Anything that is not a boxed bool, including DBNull and null, gives false.
            bool returnValue = false;
            if (obj is bool)
            {
                returnValue = (bool)obj;
            }

            return returnValue;
        }

        /// <summary>
        /// 戻り値を取得しないローディング表示
        /// </summary>
        /// <param name="action"></param>
        public static void ShowLoadingDisplay(Form parent, Func<Task> action)
        {
            using WaitForm form = new WaitForm();
            form.MessageText = "Now Loading...";
            form.AsyncOperation = async () =>
            {
                // The delegate starts only after this 100 ms delay.
                await Task.Delay(100);

                await action();
            };

            // ShowDialog is modal, so the exception check below runs only once the form has
            // closed.
            form.ShowDialog();
            if (form.OperationException != null)
            {
                throw form.OperationException;
            }
        }

        /// <summary>
        /// 戻り値を取得しないローディング表示 引数付き
        /// </summary>
        /// <param name="action"></param>
        public static void ShowLoadingDisplay<T>(Form parent, Func<T, Task> action, T args)
        {
            using WaitForm form = new WaitForm();
            form.MessageText = "Now Loading...";
            form.AsyncOperation = async () =>
            {
                await Task.Delay(100);

                await action(args);
            };

            form.ShowDialog();
            if (form.OperationException != null)
            {
                throw form.OperationException;
            }
        }

        /// <summary>
        /// 戻り値を取得するローディング表示
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="action"></param>
        public static bool ShowLoadingDisplayBool(Form parent, Func<Task<bool>> action)
        {
            // The lambda captures this local, so the value returned is whatever the delegate
            // produced; it stays true if the delegate never finished assigning it.
            bool waitResult = true;
            using (WaitForm form = new WaitForm())
            {
                form.MessageText = "Now Loading...";
                form.AsyncOperation = async () =>
                {
                    await Task.Delay(100);

                    waitResult = await action();
                };

                form.ShowDialog();
                if (form.OperationException != null)
                {
                    throw form.OperationException;
                }
            }

            return waitResult;
        }

        /// <summary>
        /// 戻り値を取得しないローディング表示 引数付き
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="action"></param>
        /// <param name="args"></param>
        public static void ShowLoadingDisplayBool<T>(Form parent, Func<T, Task> action, T args)
        {
            using WaitForm form = new WaitForm();
            // Despite the Bool suffix this overload returns nothing and runs the same steps as
            // ShowLoadingDisplay<T>.
            form.MessageText = "Now Loading...";
            form.AsyncOperation = async () =>
            {
                await Task.Delay(100);

                await action(args);
            };

            form.ShowDialog();
            if (form.OperationException != null)
            {
                throw form.OperationException;
            }
        }

        /// <summary>
        /// 保存中のローディング表示 引数付き
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="action"></param>
        /// <param name="args"></param>
        public static void ShowLoadingDisplayBoolForSave<T>(Form parent, Func<T, Task> action, T args)
        {
            using WaitForm form = new WaitForm();
            // Only the message differs from the other argument overloads.
            form.MessageText = "保存中...";
            form.AsyncOperation = async () =>
            {
                await Task.Delay(100);

                await action(args);
            };

            form.ShowDialog();
            if (form.OperationException != null)
            {
                throw form.OperationException;
            }
        }

        /// <summary>
        /// 2つのDataTableの差分をDataTableで返却
        /// </summary>
        /// <param name="dtBefore"></param>
        /// <param name="dtAfter"></param>
        /// <param name="keys"></param>
        /// <param name="whichWantDataTable"></param>
        /// <returns></returns>
        public static DataTable GetDifferenceRows(DataTable dtBefore, DataTable dtAfter, string[] keys,string whichWantDataTable)
        {
            // Each after-row key is built by joining its key values with "|", e.g. keys
            // {"id","mail"} give "u1|a@x". A row is kept when no before-row shares its key (new
            // row) or any column after the first keys.Length columns differs by position. This
            // only holds if the key columns come first in both tables and both share one column
            // layout. Rows present only in dtBefore never appear, duplicate before-keys can repeat
            // an after-row, and whichWantDataTable is not used.
            try
            {
                //差分表示
                var differenceRows = from after in dtAfter.AsEnumerable()
                                     join before in dtBefore.AsEnumerable()
                                     on string.Join("|", keys.Select(k => after[k]))
                                      equals string.Join("|", keys.Select(k => before[k]))
                                     into keyMatchRow
                                     from before in keyMatchRow.DefaultIfEmpty()
                                     where before == null || after.ItemArray.Skip(keys.Length).Where((a, i) => !Equals(a, before.ItemArray[keys.Length + i])).Any()
                                     select after;

                // CopyToDataTable throws on an empty sequence, so an empty diff returns a
                // schema-only clone of dtAfter instead; the deferred query runs once for Any and
                // again for the copy.
                DataTable dt = differenceRows.Any() ? differenceRows.CopyToDataTable() : dtAfter.Clone();

                return dt;
            }
            catch
            {
                // Any failure, such as a key name missing from a table, returns null, so callers
                // must tell null apart from an empty table.
                return null;
            }
        }
    }
}
