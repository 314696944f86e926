/*
 * Lists the four places a flow can end up in.
 */
using UnityEngine;

public enum EndFlow {HomeCastle, GoldSeller, Bazaar, WorldMap};
