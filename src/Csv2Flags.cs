using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;
using System.Linq;


public class Csv2Flags : MonoBehaviour
{

    /// <param name="numLines2Skip">Number of lines to skip at the top of the file</param>
    /// <param name="csvFile">The actual csv file</param>
    public Dictionary<string, int[]> Csv2FlagsInit(
            TextAsset csvFile,
            int numLines2Skip
            )
    {
        //Get the Text from the external file
        Dictionary<string, int[]> parsedValues = SplitCsvGrid(csvFile.text, numLines2Skip);
        return parsedValues;
    }

    /// <summary>
    /// Outputs the content of a 2D array, useful for checking the importer
    /// </summary>
    public static void DebugOutputGrid(string[,] grid)
    {
        string textOutput = string.Empty;
        for (int y = 0; y <= grid.GetUpperBound(1); y++)
        {
            for (int x = 0; x <= grid.GetUpperBound(0); x++)
            {
                textOutput += grid[x, y];
                textOutput += "|";
            }
            textOutput += "\n";
        }
        Debug.Log(textOutput);
    }

  



    /// <summary>
    /// Each data row is "name,startFrame,length" and is stored as {start, start + length}. For
    /// example, "Idle,10,5" gives {10, 15}. Rows with fewer than three fields are skipped. A
    /// repeated name throws from Dictionary.Add, and a non-numeric start or length throws from
    /// int.Parse.
    /// </summary>
    static public Dictionary<string, int[]> SplitCsvGrid(string csvText, int numLines2Skip)
    {
        // Lines are split on '\n' only, so a trailing '\r' stays in the line; the regex character
        // classes keep it out of the fields.
        string[] lines = csvText.Split("\n"[0]);

        Dictionary<string, int[]> parsedValues = new Dictionary<string, int[]>();

        for (int i = numLines2Skip; i < lines.Length; i++)
        {

            string[] row = SplitCsvLine(lines[i]);
            if (row.Length < 3)
            {
                continue;
            }
            parsedValues.Add(row[0], new int[] { int.Parse(row[1]), int.Parse(row[1]) + int.Parse(row[2]) });
        }
        return parsedValues;
    }


    static public string[] SplitCsvLine(string line)
    {
        // An empty field still yields an empty match, so later columns keep their index. A quoted
        // field may contain commas.
        return (from Match m in Regex.Matches(line,
            @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)",
            RegexOptions.ExplicitCapture)
                select m.Groups[1].Value).ToArray();
    }
}
