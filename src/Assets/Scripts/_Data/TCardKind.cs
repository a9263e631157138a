/// <summary>Тип карты</summary>
[System.Serializable] public enum TCardKind {
	/// <summary>
	/// Default, Normal and None all share the value 0, so they compare equal.
	/// </summary>
	Default = 0, Normal = Default, None = Default,
	Wild, Axe, Scissors, Key, Torch, Fire, BurningTorch, Hummer, Water, Scythe, Lamp
}
