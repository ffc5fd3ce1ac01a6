using System.Data;

namespace ZENLEREX.Win.Common
{
    public class AccessDataSet
    {
        // The request's object code travels as the DataSet's name.
        public DataSet CreatInDataSet(string ObjectCode)
        {
            return new DataSet(ObjectCode);
        }
    }
}
