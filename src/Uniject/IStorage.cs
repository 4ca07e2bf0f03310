/*
 * Key-value storage of integers and strings; the getters take a default value.
 */
namespace Uniject
{
	public interface IStorage
	{
		int GetInt(string key, int defaultValue);
		void SetInt(string key, int value);
		string GetString(string key, string defaultValue);
		void SetString(string key, string val);
	}
}
