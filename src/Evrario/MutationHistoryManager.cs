using System.Collections;
using Core.Utils;

namespace Evrario
{
	/// <summary>
	/// Economy changes made on the device. Each stays in the saved history until the server has
	/// applied it, so one made offline goes out on a later run.
	/// </summary>
	public class MutationHistoryManager : MonoSingleton<MutationHistoryManager>
	{
		private const string HISTORY_KEY = "mutation_history";

		private ArrayList m_history;

		private class InventoryOptions : KangaRequests.BaseOptions
		{
			private readonly Hashtable m_mutation;

			public InventoryOptions(Hashtable mutation)
			{
				m_mutation = mutation;
			}

			public override void UpdateArgs(Hashtable args)
			{
				base.UpdateArgs(args);
				args["item"] = m_mutation["item"];
				args["quantity"] = m_mutation["quantity"];
			}
		}

		protected override void Init()
		{
			m_history = (ArrayList)JSON.JsonDecode(SaveDataManager.GetString(HISTORY_KEY, "[]"));
			foreach (Hashtable mutation in m_history)
			{
				Send(mutation);
			}
		}

		public void DoInventoryTransaction(string itemCode, int quantity)
		{
			Hashtable mutation = new Hashtable() { { "item", itemCode }, { "quantity", quantity } };
			m_history.Add(mutation);
			SaveDataManager.SetString(HISTORY_KEY, JSON.JsonEncode(m_history));
			Send(mutation);
		}

		public ArrayList GetPendingInventoryTransactions()
		{
			return m_history;
		}

		private void Send(Hashtable mutation)
		{
			new InventoryOptions(mutation).Queue("POST", "economy/inventory", null, null, null, response =>
			{
				m_history.Remove(mutation);
				SaveDataManager.SetString(HISTORY_KEY, JSON.JsonEncode(m_history));
			}, null);
		}
	}
}
