/// <summary>Положение карты</summary>
[System.Serializable] public enum TCardStatus { None, Opened, Closed, DeckOpened, DeckClosed, WildInDeck }
