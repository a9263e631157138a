/// <summary>Информация о карте</summary>
[System.Serializable] public struct TCardInfo {
	/// <summary>Масть</summary>
	public int suit;
	/// <summary>Номер</summary>
	public int number;
	/// <summary>Тип</summary>
	public TCardKind kind;
	/// <summary>Заморожена</summary>
	public bool freezed;
	/// <summary>Заблокирована (предмет)</summary>
	public int blocked;
	/// <summary>Привязана (предмет)</summary>
	public int tied;
	/// <summary>Залочена (ключ)</summary>
	public int locked;
	/// <summary>Стена (предмет блокировки)</summary>
	public int wall;
	/// <summary>Защита</summary>
	public TArmor armor;
	/// <summary>Перевязана</summary>
	public bool wrapped;
	/// <summary>Горит</summary>
	public bool burned;
	/// <summary>Лиана (предмет блокировки)</summary>
	public int rooted;
	/// <summary>Туман (предмет блокировки)</summary>
	public int misted;
	
	/// <summary>Конструктор</summary>
	public TCardInfo(
	int iSuit, 
	int iNumber, 
	TCardKind iKind = TCardKind.Default, 
	bool iFreezed = false,
	int iBlocked = 0,
	int iTied = 0,
	int iLocked = 0,
	int iWall = 0,
	TArmor iArmor = default(TArmor),
	bool iWrapped = false,
	bool iBurned = false,
	int iRooted = 0,
	int iMisted = 0
	) {
		// Only suit and number are required; for example, new TCardInfo(2, 5) gives a Default-kind
		// card that is not frozen, wrapped or burning, with zeroed counters.
		suit = iSuit;
		number = iNumber;
		kind = iKind;
		freezed = iFreezed;
		blocked = iBlocked;
		tied = iTied;
		locked = iLocked;
		wall = iWall;
		// default(TArmor) is used as the optional value because a default parameter must be a
		// compile-time constant and TArmor's constructor is private; it leaves all four suit flags
		// false.
		armor = iArmor;
		wrapped = iWrapped;
		burned = iBurned;
		rooted = iRooted;
		misted = iMisted;
	}
}
