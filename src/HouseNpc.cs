/*
 * A StoreKeeper with nothing added, inheriting all of its behavior.
 */
using UnityEngine;

public class HouseNpc : StoreKeeper {

}
