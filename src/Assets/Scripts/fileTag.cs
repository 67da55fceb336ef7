/*
 * Holds a file name and an account name on a game object through get and set methods.
 */
using UnityEngine;

public class fileTag : MonoBehaviour
{
	string fileName {get; set;}
	string accountName {get; set;}
    public void SetFileName(string fn)
    {
        fileName = fn;
    }
    public string GetFileName()
    {
        return fileName;
    }
    public void SetAccountName(string an)
    {
        accountName = an;
    }
    public string GetAccountName()
    {
        return accountName;
    }
}
