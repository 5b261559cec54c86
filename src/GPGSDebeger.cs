/*
 * Holds a private array of eight achievement id strings and declares nothing else.
 */
using UnityEngine;

public class GPGSDebeger : MonoBehaviour
{
    private string[] achieve_ids = new string[] {
        "YOUR_ACHIEVEMENT_ID_1",
        "YOUR_ACHIEVEMENT_ID_2",
        "YOUR_ACHIEVEMENT_ID_3",
        "YOUR_ACHIEVEMENT_ID_4",
        "YOUR_ACHIEVEMENT_ID_5",
        "YOUR_ACHIEVEMENT_ID_6",
        "YOUR_ACHIEVEMENT_ID_7",
        "YOUR_ACHIEVEMENT_ID_8"
    };

}
