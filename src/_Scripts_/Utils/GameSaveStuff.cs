/*
 * Defines the serializable data shapes used to save and rebuild a level. SavedVector stores a
 * Vector3 as three floats. s_cardData holds one card's state, and s_levelData gathers the cards by
 * group along with the optional spider, roots and mists. LevelToData walks the live level and
 * copies it into these structures, and it marks a feature as disabled when its object is null.
 * s_Mists.LoadFromData reads the mist section back.
 */
using UnityEngine;
using System;

#region STRUCTS
[System.Serializable]
public struct SavedVector
{
	public float x;
	public float y;
	public float z;

	public void Assign(Vector3 v)
	{
		x = v.x;
		y = v.y;
		z = v.z;
	}

    /// <summary>
    /// The getter builds a new Vector3 on each read, and the setter copies the components through
    /// Assign.
    /// </summary>
    public Vector3 vector
	{
		get { return new Vector3(x, y, z); }
		set { Assign(value); }
	}
}

[System.Serializable]
public struct TSavedMistLinkCard
{
	/// <summary>
	/// The card's group is stored as the sibling index of the group's transform. The card is stored
	/// as its sibling index inside that group.
	/// </summary>
	public int group;
	public int index;

	public TSavedMistLinkCard(int iGroup, int iIndex)
	{
		group = iGroup;
		index = iIndex;
	}
}
#endregion STRUCTS

#region DATA CARD
[System.Serializable]
public class s_cardData
{
	public int z;
	public int money;
	public int mana;
	public TCardKind kind;
	public bool freezed;
	public int blocked;
	public int tied;
	public int locked;
	public int wall;
	public TArmor armor;
	public bool wrapped;
	public int rooted;
	public int misted;
	public bool burned;
	public TCardStatus status;
	public bool forceRotated;
	public SavedVector position;
	public SavedVector rotation;
	public SavedVector scale;
	public int[] blockLinksIndexes;
	public bool fixedCard;
	public int number;
	public int suit;
};

[System.Serializable]
public class s_levelData
{
	public int[] music;
	public int cardsCount = 52;
	/// <summary>
	/// Jagged array with one inner array of saved cards for each s_Group.
	/// </summary>
	public s_cardData[][] cards;
	public TSavedSpider spider;
	public TSavedRoots roots;
	public TSavedMists mists;
        
	public int testLevel;
	public TCardInfo[] deckFixedCards;

    /// <summary>
    /// Each optional feature is recorded only if its component is passed in. Otherwise its enabled
    /// flag is set to false.
    /// </summary>
    public static s_levelData LevelToData(s_Level iLevel, s_Spider iSpider, s_Roots iRoots, s_Mists iMists)
    {
        s_levelData data = new s_levelData();
        var lvlTR = iLevel.tr;

        data.cardsCount = iLevel.cardsCount;

        var cnt = iLevel.music.Length;
        data.music = new int[cnt];
        for (int i = 0; i < cnt; i++)
            data.music[i] = iLevel.music[i];

        // GetComponentsInChildren skips inactive objects by default, so inactive groups and cards
        // are not saved.
        var groups = lvlTR.GetComponentsInChildren<s_Group>();
        cnt = groups.Length;
        data.cards = new s_cardData[cnt][];
        for (int i = 0; i < cnt; i++)
        {
            var cards = groups[i].GetComponentsInChildren<s_LevelCard>();
            int cardscnt = cards.Length;
            data.cards[i] = new s_cardData[cardscnt];
            for (int j = 0; j < cardscnt; j++)
            {
                data.cards[i][j] = new s_cardData();
                data.SaveCard(data.cards[i][j], cards[j]);
            }
        }

        if (iSpider != null)
        {
            data.spider.enabled = true;
            data.spider.position.vector = iSpider.spiderTr.position;

            var webs = iSpider.GetWebsTrs();
            cnt = webs.Length;
            data.spider.webs = new TSavedWeb[cnt];
            for (int i = 0; i < cnt; i++)
            {
                // Stores world position and Euler angles but local scale, and the same is done for
                // roots and clouds. Loading assigns them the same way before parenting.
                data.spider.webs[i].position.vector = webs[i].position;
                data.spider.webs[i].rotation.vector = webs[i].eulerAngles;
                data.spider.webs[i].scale.vector = webs[i].localScale;
                var webDesc = webs[i].GetComponent<s_SpiderWeb>();
                if (webDesc != null)
                {
                    data.spider.webs[i].template = webDesc.template;
                }
            }
        }
        else
        {
            data.spider.enabled = false;
        }

        if (iRoots != null)
        {
            data.roots.enabled = true;
            var roots = iRoots.GetRootsTrs();
            cnt = roots.Length;
            data.roots.roots = new TSavedRoot[cnt];
            // The roots collider offset and size are saved so the collider can be rebuilt.
            data.roots.box2d_offset.vector = iRoots.boxCollider2d.offset;
            data.roots.box2d_size.vector = iRoots.boxCollider2d.size;
            for (int i = 0; i < cnt; i++)
            {
                data.roots.roots[i].position.vector = roots[i].position;
                data.roots.roots[i].rotation.vector = roots[i].eulerAngles;
                data.roots.roots[i].scale.vector = roots[i].localScale;
                var rootDesc = roots[i].GetComponent<s_Roots_root>();
                if (rootDesc != null)
                {
                    data.roots.roots[i].template = rootDesc.template;
                    data.roots.roots[i].health = rootDesc.health;
                    data.roots.roots[i].sortingOrder = rootDesc.sortingGroup.sortingOrder;
                }
            }
        }
        else
        {
            data.roots.enabled = false;
        }

        if (iMists != null)
        {
            data.mists.enabled = true;
            if (iMists.mists != null)
            {
                int mstCnt = iMists.mists.Length;
                data.mists.mists = new TSavedMist[mstCnt];
                for (int j = 0; j < mstCnt; j++)
                {
                    // A null mist leaves its saved entry at default values, with null clouds and
                    // links.
                    if (iMists.mists[j] != null)
                    {
                        var clouds = iMists.mists[j].GetCloudsTrs();
                        cnt = clouds.Length;
                        data.mists.mists[j].clouds = new TSavedMistCloud[cnt];
                        data.mists.mists[j].box2d_offset.vector = iMists.mists[j].boxCollider2d.offset;
                        data.mists.mists[j].box2d_size.vector = iMists.mists[j].boxCollider2d.size;

                        // Each misted card becomes a group and position pair, which loading
                        // resolves back to a card reference.
                        int cardCnt = iMists.mists[j].mistedCards.Length;
                        data.mists.mists[j].linkCards = new TSavedMistLinkCard[cardCnt];

                        for (int k = 0; k < cardCnt; k++)
                        {
                            var pp = iMists.mists[j].mistedCards[k].transform.parent;
                            // A card without a parent group keeps the default link of group 0 and
                            // index 0.
                            if (pp != null)
                            {
                                var gr = pp.GetComponent<s_Group>();
                                if (gr != null)
                                {
                                    data.mists.mists[j].linkCards[k].group = gr.transform.GetSiblingIndex();
                                    data.mists.mists[j].linkCards[k].index = iMists.mists[j].mistedCards[k].transform.GetSiblingIndex();
                                }
                            }                            
                        }

                        for (int i = 0; i < cnt; i++)
                        {
                            data.mists.mists[j].clouds[i].position.vector = clouds[i].position;
                            data.mists.mists[j].clouds[i].rotation.vector = clouds[i].eulerAngles;
                            data.mists.mists[j].clouds[i].scale.vector = clouds[i].localScale;
                            var cloudDesc = clouds[i].GetComponent<s_MistCloud>();
                            // Template, health and sorting order are saved only when the cloud has
                            // an s_MistCloud component. Otherwise they stay 0.
                            if (cloudDesc != null)
                            {
                                data.mists.mists[j].clouds[i].template = cloudDesc.template;
                                data.mists.mists[j].clouds[i].health = cloudDesc.health;
                                data.mists.mists[j].clouds[i].sortingOrder = cloudDesc.sortingGroup.sortingOrder;
                            }
                        }
                    }
                }
            }        
        }
        else
        {
            data.mists.enabled = false;
        }

        // testLevel stores the level's level value.
        data.testLevel = iLevel.level;
        int dc = iLevel.deckFixedCards.Length;
        data.deckFixedCards = new TCardInfo[dc];
        for (int i = 0; i < dc; i++)
            data.deckFixedCards[i] = iLevel.deckFixedCards[i];

        return data;
    }


    /// <summary>
    /// Copies the card's numbers, its cardInfo status flags, its transform and its fixed-card data
    /// into savCard, which the caller has already allocated.
    /// </summary>
    public void SaveCard(s_cardData savCard, s_LevelCard iCard)
    {
        savCard.z = iCard.z;
        savCard.money = iCard.money;
        savCard.mana = iCard.mana;
        
        savCard.freezed = iCard.cardInfo.freezed;
        savCard.blocked = iCard.cardInfo.blocked;
        savCard.tied = iCard.cardInfo.tied;
        savCard.locked = iCard.cardInfo.locked;
        savCard.wall = iCard.cardInfo.wall;
        savCard.armor = iCard.cardInfo.armor;
        savCard.wrapped = iCard.cardInfo.wrapped;
        savCard.rooted = iCard.cardInfo.rooted;
        savCard.misted = iCard.cardInfo.misted;
        savCard.burned = iCard.cardInfo.burned;
        savCard.kind = iCard.cardInfo.kind;

        savCard.status = iCard.status;

        savCard.forceRotated = iCard.forceRotated;

        savCard.position.vector = iCard.transform.position;
        savCard.rotation.vector = iCard.transform.eulerAngles;
        savCard.scale.vector = iCard.transform.localScale;

        // Block links are saved as the sibling indexes of the linked cards. A null link leaves 0
        // in its slot.
        int blocesCount = iCard.blockLinks.Count;
        savCard.blockLinksIndexes = new int[blocesCount];
        for (int i = 0; i < blocesCount; i++)
        {
            if (iCard.blockLinks[i] != null)
                savCard.blockLinksIndexes[i] = iCard.blockLinks[i].transform.GetSiblingIndex();
        }

        savCard.fixedCard = iCard.fixedCard;
        savCard.number = iCard.cardInfo.number;
        savCard.suit = iCard.cardInfo.suit;
    }
}
#endregion DATA CARD
