/*
 * Keeps at most a set number of distinct strings in order of last addition, dropping the oldest
 * when full; adding a string already held moves it to the end instead of duplicating it.
 */
using System.Collections.Generic;

public class FixedStringList
{
    private int m_iCapacity;
    private List<string> m_vList = new List<string>();

    public FixedStringList(int iCapacity)
    {
        m_iCapacity = iCapacity;
        m_vList.Capacity = iCapacity;
    }

    public void remove(string strItem)
    {
        m_vList.Remove(strItem);
    }

    public void add(string strItem)
    {
        // Removing first keeps entries unique, and when the item was present the count falls below
        // capacity, so nothing is evicted.
        m_vList.Remove(strItem);
        if (m_vList.Count == m_iCapacity)
            m_vList.RemoveAt(0);

        m_vList.Add(strItem);
    }

    public string getAt(int iIdx)
    {
        return m_vList[iIdx];
    }

    public int getCount()
    {
        return m_vList.Count;
    }

    public void clear()
    {
        m_vList.Clear();
    }

    public IEnumerator<string> getEnumerator()
    {
        return m_vList.GetEnumerator();
    }
}
