/*
 * Returns fixed arena names and a map from car ids to names. Each property access builds a new
 * collection, so a caller can change its copy without affecting others.
 */
using System.Collections.Generic;
using UnityEngine;

public class CONTENT
{
    public static List<string> ARENAS
    {
        get => new List<string>()
        {
"1_1",
"2_2",
"3_4",
"4_11"
        };
    }
    
    public static Dictionary<int, string> CARS
    {
        get => new Dictionary<int, string>()
        {{61,"1_61"},{63,"2_63"},{20,"3_20"},{62,"4_62"},{64,"5_64"},{58,"6_58"},{9,"7_9"},{8,"8_8"},{2,"9_2"},{1,"10_1"}};
    }
}
