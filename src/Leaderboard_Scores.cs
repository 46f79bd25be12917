/*
 * Maps a leaderboard row stored in the Parse backend; each property reads and writes the field
 * named in its ParseFieldName attribute through the ParseObject property store.
 */
using System;
using UnityEngine;
using Parse;

[ParseClassName("Leaderboard_Scores")]
public class Leaderboard_Scores : ParseObject
{
    [ParseFieldName("User_ID")]
    public string User_ID
    {
        // GetProperty and SetProperty take the property name from the calling member, so these
        // calls must stay inside their own property.
        get { return GetProperty<string>(); }
        set { SetProperty(value); }
    }

    [ParseFieldName("Name")]
    public string Name
    {
        get { return GetProperty<string>(); }
        set { SetProperty(value); }
    }

    [ParseFieldName("Surname")]
    public string Surname
    {
        get { return GetProperty<string>(); }
        set { SetProperty(value); }
    }

    [ParseFieldName("Type")]
    public int Type
    {
        get { return GetProperty<int>(); }
        set { SetProperty(value); }
    }

    [ParseFieldName("Score")]
    public int Score
    {
        get { return GetProperty<int>(); }
        set { SetProperty(value); }
    }
}
