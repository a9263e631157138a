/// <summary>
/// Plain value records that store exactly what their constructors receive and hold no logic. Six of
/// them pair a group and index with one saved value: blocked, tied, wall, armor, wrapped or misted.
/// The last pairs a health number with a mist cloud.
/// </summary>
public struct TUndoBlocked {
	public int group;
	public int index;
	public int blocked;
	public TUndoBlocked(int iGroup, int iIndex, int iBlocked) {
		group = iGroup;
		index = iIndex;
		blocked = iBlocked;
	}
}

public struct TUndoTied {
	public int group;
	public int index;
	public int tied;
	public TUndoTied(int iGroup, int iIndex, int iTied) {
		group = iGroup;
		index = iIndex;
		tied = iTied;
	}
}

public struct TUndoWall {
	public int group;
	public int index;
	public int wall;
	public TUndoWall(int iGroup, int iIndex, int iWall) {
		group = iGroup;
		index = iIndex;
		wall = iWall;
	}
}

public struct TUndoArmor {
	public int group;
	public int index;
	public TArmor armor;
	public TUndoArmor(int iGroup, int iIndex, TArmor iArmor) {
		group = iGroup;
		index = iIndex;
		armor = iArmor;
	}
}

public struct TUndoWrappedCard {
	public int group;
	public int index;
	public bool wrapped;
	public TUndoWrappedCard(int iGroup, int iIndex, bool iWrapped) {
		group = iGroup;
		index = iIndex;
		wrapped = iWrapped;
	}
}

/// <summary>
/// The misted value is an int rather than a bool like the wrapped record's, so it can hold more
/// than two states.
/// </summary>
public struct TUndoMistedCard {
	public int group;
	public int index;
	public int misted;
	public TUndoMistedCard(int iGroup, int iIndex, int iMisted) {
		group = iGroup;
		index = iIndex;
		misted = iMisted;
	}
}

/// <summary>
/// Unlike the other records, this one has no group or index and is identified by the cloud it
/// holds.
/// </summary>
public struct TUndoMistCloud {
	public int health;
	public s_MistCloud cloud;
	public TUndoMistCloud(int iHealth, s_MistCloud iCloud) {
		health = iHealth;
		cloud = iCloud;
	}
}
