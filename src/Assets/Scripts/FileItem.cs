/*
 * Holds a name and a file name; stringValues is left unset.
 */
using UnityEngine;

public class FileItem {

    public string stringValues;
    public string name;
    public string fileName;

    public FileItem(string nm, string fn)
    {
        name = nm;
        fileName = fn;

    }
}
