/*
 * XMLNode is a Hashtable from child name to a string, a nested XMLNode or an XMLNodeList, and
 * XMLNodeList is an ArrayList of XMLNodes used as a stack. GetObject walks a '>'-separated path in
 * which the segment after a list is a numeric index, so "items>item>0>name" reads the name of the
 * first item. The typed getters return null when the result has another type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class XMLNode : Hashtable
{
    public XMLNode()
    {
    }

    public XMLNodeList GetNodeList(string path)
    {
        return GetObject(path) as XMLNodeList;
    }

    public XMLNode GetNode(string path)
    {
        return GetObject(path) as XMLNode;
    }

    public string GetValue(string path)
    {
        return GetObject(path) as string;
    }

    private Object GetObject(string path)
    {
        string[] paths = path.Split('>');
        XMLNode curNode = this;
        XMLNodeList curList = null;
        bool isInList = false;
        object curObj;
        for (int i = 0; i < paths.Length; i++)
        {
            if (isInList)
            {
                // A non-numeric index segment makes Int32.Parse throw, and an index out of range
                // throws from the list.
                curNode = (XMLNode)curList[Int32.Parse(paths[i])];
                curObj = curNode;
                isInList = false;
            }
            else
            {
                // A missing key yields null, which falls to the value branch and is returned.
                curObj = curNode[paths[i]];
                if (curObj is ArrayList)
                {
                    curList = (XMLNodeList)curObj;
                    isInList = true;
                }
                else if (curObj is XMLNode)
                {
                    curNode = (XMLNode)curObj;
                }
                else
                {
                    // When a value (not a node or list) is hit before the path ends, it is returned
                    // early and the remaining path parts are ignored.
                    if (i != paths.Length - 1)
                    {
                        string iErrorPath = string.Empty;
                        for (int j = 0; j <= i; j++)
                        {
                            iErrorPath += ">" + paths[j];
                        }
                    }
                    return curObj;
                }
            }
        }
        // A path that ends on a list name returns the list itself.
        if (isInList)
            return curList;
        else
            return curNode;
    }
}

public class XMLNodeList : ArrayList
{
    public XMLNodeList()
    {
    }

    public XMLNode Pop()
    {
        // Throws on an empty list, since Count - 1 is then -1.
        XMLNode val = (XMLNode)this[Count - 1];
        this.Remove(val);
        return val;
    }

    public int Push(XMLNode item)
    {
        Add(item);
        return Count;
    }
}
