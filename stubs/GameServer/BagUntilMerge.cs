// Stand-in for the game server: a bare bag for mail attachments until the bag's acts (Bag.cs, issue 10) are merged.
// Bag.cs defines the same AddItems over the same account.State["bag"]; delete this file at that merge.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class StandInServer
    {
        /// <summary>Adds items [{itemId, num}] to the bag and returns the packageChange {addItems, updateItems, delItems}.</summary>
        JObject AddItems(Account account, JArray items, JObject change = null)
        {
            JToken b;
            if (!account.State.TryGetValue("bag", out b))
                account.State["bag"] = b = new JObject { ["nextId"] = 1, ["items"] = new JArray() };
            change = change ?? new JObject { ["addItems"] = new JArray(), ["updateItems"] = new JArray(), ["delItems"] = new JArray() };
            foreach (JObject item in items)
            {
                var stack = b["items"].Cast<JObject>().FirstOrDefault(s => (int)s["itemId"] == (int)item["itemId"]);
                if (stack == null)
                {
                    stack = new JObject { ["userItemId"] = b["nextId"], ["itemId"] = item["itemId"], ["level"] = 0, ["num"] = 0, ["reforge"] = 0 };
                    b["nextId"] = (int)b["nextId"] + 1;
                    ((JArray)b["items"]).Add(stack);
                }
                stack["num"] = (int)stack["num"] + (int)item["num"];
                var gained = (JObject)stack.DeepClone();
                gained["num"] = item["num"];
                ((JArray)change["addItems"]).Add(gained);
            }
            return change;
        }
    }
}
