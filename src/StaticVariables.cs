/*
 * Static state that survives scene reloads. Reset clears the outcome flags and Score but leaves
 * levelId and ColorId untouched.
 */
using UnityEngine;

public class StaticVariables
{
    public static int levelId = 1;
    public static float Score;

    public static int ColorId;


    public static bool IsLevelCompleted;
    public static bool IslevelFailed;
   
    public static string LevelPref = "LevelPref";  
    public static string ScorePref = "ScorePref";  
    public static void Reset()
    {
        IslevelFailed = false;
        IsLevelCompleted = false;
        Score = 0;
    }
}
