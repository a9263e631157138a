/*
 * Declares serializable enums for picked object kinds and map level status.
 */
using System;
using UnityEngine;

[Serializable]
public enum TPickedObject { None, Key, Torch, Fire, BurningTorch, Asteroid, Water, Scythe, Lamp }

[Serializable]
public enum TMapLevelStatus { NotAvaliable, Avaliable, Solved, Completed }
