/*
 * Keeps a most-recent-first list of file paths, capped at 17 and stored in the application's user
 * registry key as values named RecentDocument followed by an index. Add moves a repeated path to
 * the front instead of duplicating it. Load replays stored values from the highest index down
 * through Add, so index 0 ends up first again. EllipsizePath trims text to a pixel width.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

internal class RecentDocumentList
{
    private const int MAX_SIZE = 17;

    private List<RecentDocument> _list = new List<RecentDocument>();

    public RecentDocumentList()
    {
    }

    public List<RecentDocument> Items
    {
        get { return _list; }
        set { _list = value; }
    }

    //Finds the specified path in the list.
    //If found returns the position, else returns -1.
    private int IndexOf(string text)
    {
        for (int i = 0; i < Items.Count; i++)
        {
            // Comparison is ordinal and case-sensitive, so paths that differ only in case are kept
            // as separate entries.
            if (text.Equals(Items[i].FilePath))
            {
                return i;
            }
        }
        return -1;
    }

    //Adds the file path to the list.
    public void Add(string filePath)
    {
        int index = -1;
        index = IndexOf(filePath);

        if (index == -1)
        {
            RecentDocument item = new RecentDocument(filePath);
            Items.Insert(0, item);
            if (Items.Count > MAX_SIZE)
            {
                // Drops the oldest entry once an insert makes 18.
                Items.RemoveAt(MAX_SIZE);
            }

        }
        else
        {
            Items.RemoveAt(index);
            RecentDocument item = new RecentDocument(filePath);
            Items.Insert(0, item);
        }

    }

    //Saves the recent list to the registry.
    public void Save()
    {
        //Removing MAX_SIZE number of strings from registry. 
        for (int i = 0; i < MAX_SIZE; i++)
        {
            // Clears every slot first without failing on missing values, so a shorter list leaves
            // no stale entries behind.
            System.Windows.Forms.Application.UserAppDataRegistry.DeleteValue("RecentDocument" + i.ToString(), false);
        }

        for (int i = 0; i < Items.Count; i++)
        {
            System.Windows.Forms.Application.UserAppDataRegistry.SetValue("RecentDocument" + i.ToString(), Items[i].FilePath);
        }
    }

    //Loads the paths stored in the registry into the list.
    public void Load()
    {
        Items.Clear();
        // ValueCount counts every value in the key, not only these names; indexes with no string
        // value return null and are skipped.
        for (int i = System.Windows.Forms.Application.UserAppDataRegistry.ValueCount - 1; i >= 0; i--)
        {
            string filePath = System.Windows.Forms.Application.UserAppDataRegistry.GetValue("RecentDocument" + i.ToString()) as string;
            if (filePath != null)
            {
                Add(filePath);
            }
        }
    }

    internal string EllipsizePath(string text, int width, Graphics g)
    {
        string testString = "";
        float dotLength = 0;
        
        dotLength = g.MeasureString("...", Control.DefaultFont).Width;
        
        int i = 0;
        // Drops one character from the end per pass until the rest plus "..." fits; even text that
        // fits on its own is trimmed if it does not fit with the dots added.
        for (; i < text.Length; i++)
        {
            testString = text.Substring(0, text.Length - i);
            if(g.MeasureString(testString, Control.DefaultFont).Width + dotLength < width)
            {
                break;
            }
        }

        // Dots are added only when something was cut; empty text returns empty, and if nothing
        // fits the result is the first character plus "...".
        if (i > 0)
        {
            testString += "...";
        }
        return testString;
    }
}
