using System.Collections.Generic;

namespace MagicKlaw
{
    // the item counts of one category
    public class ItemCountDictionary : Dictionary<ItemType, ItemCount>
    {
    }
}
