// Stand-in for Unity IAP's receipt validation namespace(UnityEngine.Purchasing.Security): the namespace exists;
// no receipt is ever validated here.
namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : System.Exception
	{
	}
}
