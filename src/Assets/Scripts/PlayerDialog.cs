/*
 * Serializable list of strings kept in PlayerSaveData as its PlayerDialog.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerDialog
{
    public List<string> Dialogs = new List<string>();
}
