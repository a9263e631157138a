/// <summary>Информация о броне</summary>
[System.Serializable] public struct TArmor {
	/// <summary>Пики</summary>
	public bool spades;
	/// <summary>Крести</summary>
	public bool clubs;
	/// <summary>Буби</summary>
	public bool diamonds;
	/// <summary>Черви</summary>
	public bool hearts;

	/// <summary>
	/// Private, so code outside the struct gets a TArmor only via default, where all four suit
	/// flags are false, and then sets fields.
	/// </summary>
	private TArmor(bool iSpades, bool iClubs, bool iDiamonds, bool iHearts) {
		spades = iSpades;
		clubs = iClubs;
		diamonds = iDiamonds;
		hearts = iHearts;
	}
}
