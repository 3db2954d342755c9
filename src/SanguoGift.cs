/// <summary>
/// Gift item with type code 4; its cloneBy takes a SanguoEquip and copies only the base SanguoItem
/// fields.
/// </summary>
public class SanguoGift : SanguoItem
{
    public SanguoGift()
    {
        type = 4;
    }

    public virtual new string ToString()
    {
        string tmp = base.ToString();
        return tmp;
    }

    public void cloneBy(SanguoEquip e)
    {
        base.cloneBy((SanguoItem)e);
    }
}
