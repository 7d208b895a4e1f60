/*
 * Lets an object restore its state from JSON and write it out.
 */
namespace Script.Services
{
    public interface IDatabaseData
    {
        void LoadDataFromJson(string json);
        string SaveDataToJson();
    }

}
