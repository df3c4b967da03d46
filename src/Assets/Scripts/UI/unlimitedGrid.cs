/*
 * Draws itemCount child items as a window over dataCount rows: renderItemByIndex clamps the
 * window's start, hands renderItem each item with its slot and row, and keeps that start for
 * renderItemByLastIndex.
 */
using System;
using UnityEngine;

// A recycling list: itemCount pooled items under this object show a window of the data rows through renderItem.
public class unlimitedGrid : MonoBehaviour
{
    public int itemCount;
    public Action<Transform, int, int> renderItem;
    private int dataCount;
    private int lastIndex;

    public void Init()
    {
        lastIndex = 0;
    }

    public void creatItem()
    {
        for (int i = transform.childCount - 1; i >= itemCount; i--)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
        for (int i = transform.childCount; i < itemCount; i++)
        {
            transform.GetChild(i);
        }
    }

    public void initData(int count)
    {
        dataCount = count;
    }

    public void renderItemByIndex(int index)
    {
        // With 30 rows and 10 items, index 25 starts the window at 20 (rows 20 to 29); with 5 rows
        // the start is 0 and rows 5 to 9 still go to the callback.
        lastIndex = Math.Max(0, Math.Min(index, dataCount - itemCount));
        for (int i = 0; i < itemCount; i++)
        {
            renderItem(transform.GetChild(i), i, lastIndex + i);
        }
    }

    public void renderItemByLastIndex()
    {
        renderItemByIndex(lastIndex);
    }
}
