using System.Collections.Generic;

namespace MagicKlaw
{
    // the item counts of the whole inventory, by category
    public class OrganizedInventoryCount : Dictionary<ItemCategory, ItemCountDictionary>
    {
    }
}
