// Stands in for the maker's MIVEFEN.LitJson: JsonData and JsonMapper handing on to the LitJson package.
namespace MIVEFEN.LitJson
{
	public class JsonData
	{
		readonly global::LitJson.JsonData data;

		internal JsonData(global::LitJson.JsonData data)
		{
			this.data = data;
		}

		public JsonData this[string name]
		{
			get { return new JsonData(data[name]); }
		}

		public string GetString()
		{
			return ((global::LitJson.IJsonWrapper)data).GetString();
		}
	}

	public static class JsonMapper
	{
		public static JsonData ToObject(string json)
		{
			return new JsonData(global::LitJson.JsonMapper.ToObject(json));
		}
	}
}
