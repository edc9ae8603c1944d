using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class Version
{
    public abstract string Number { get; }

    /// <returns> -1 for a < b, 0 for a == b, 1 for a > b </returns>
    public static int Compare(string a, string b)
    {
        int[] aInts = VersionStringToInts(a);
        int[] bInts = VersionStringToInts(b);

        // A shorter version is padded with zeros, so "1.2" compares equal to "1.2.0".
        for(int index = 0; index < Mathf.Max(aInts.Length, bInts.Length); index++)
        {
            if(VersionPiece(aInts, index) < VersionPiece(bInts, index)) return -1;
            if(VersionPiece(aInts, index) > VersionPiece(bInts, index)) return 1;
        }
        return 0;
    }

    /// <returns> Verion[pieceIndex] or 0 if pieceIndex is out of bounds </returns> 
    private static int VersionPiece(IList<int> versionInts, int pieceIndex)
    {
        return versionInts.Count <= pieceIndex ? 0 : versionInts[pieceIndex];
    }

    private static int[] VersionStringToInts(string version)
    {
        int piece;
        // A null version throws here, and an empty one yields a single 0 piece.
        IEnumerable<string> stringPieces = version.Split('.');
        // Non-numeric or overflowing pieces parse as 0, so "1.beta" equals "1.0".
        return stringPieces.Select(v => int.TryParse(v, out piece) ? piece : 0).ToArray();
    }
}
