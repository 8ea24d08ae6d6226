namespace Redpack
{
    //美食街接口返回
    public class FoodStreetData : NetData
    {
        /// <summary>
        /// Handed on to the caller as it came (a JToken), since no reader looks inside it.
        /// </summary>
        public object result;
    }
}
