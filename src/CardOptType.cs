/// <summary>
/// Pairs an int type with an untyped ArrayList that the constructor creates empty.
/// </summary>
class CardOptType
{
    public System.Collections.ArrayList vec;
    public int iType;
    public CardOptType()
    {
        vec = new System.Collections.ArrayList();
    }
};
