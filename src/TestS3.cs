/*
 * On Start, reads a compressed quadrant file from a fixed local path, decompresses it and parses
 * the ASCII text into a 64 by 64 S3Quadrant. It then logs each row as the first character of each
 * cell's terrain value, separated by commas.
 */
using System.Collections;
using UnityEngine;

public class TestS3 : MonoBehaviour
{
    private IEnumerator Start()
    {
        byte[] response = System.IO.File.ReadAllBytes ("/Users/developer/Downloads/samplequadrant0_0.zip");
        byte[] decompressedBytes = Compressor.Decompress(response);
        
        string quadrantString = System.Text.Encoding.ASCII.GetString(decompressedBytes);
        
        S3Quadrant quadrant = S3Quadrant.FromMatrix(quadrantString, 0, 0, 64, 64);

        for (int y = 0; y < 64; ++y)
        {
            string line = string.Empty;
            for(int x = 0; x < 64; ++x)
            {
                line += quadrant.GetTerrainAtXY (x, y).ToString () [0];
                if (x != 63)
                {
                    line += ", ";
                }
            }
            Debug.Log (line);
        }

        yield break;
    }
}
