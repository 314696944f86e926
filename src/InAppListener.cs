/*
 * Receives an in-app purchase index, or an index for exchanging gold for silver or stone.
 */
using UnityEngine;

public interface InAppListener { 
    void InAppIndex(int index);
    void ExchangeGoldForSilver(int index);
    void ExchangeGoldForStone(int index);
}
