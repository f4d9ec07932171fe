/*
 * Contract through which a host drives the data toolbar: build its items on a DevExpress Bar, call
 * members by name with string parameters, switch data source and set properties.
 */
namespace MelleFen
{
    /// <summary>
    /// 数据工具条：宿主通过它调用工具条
    /// </summary>
    public interface IToolBar
    {
        void CreateBarItem(DevExpress.XtraBars.Bar vBar);
        string GetEventParameter();
        string Invoke(string MethodName, string Parameter);
        void DataSourceChange(string value);
        string SetPropertyValue(string PropertyName, object PropertyValue);
    }
}
