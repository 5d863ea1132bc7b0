/*
 * Platform kinds: IOS is 0, the default, and Android is 1.
 */
namespace LorraVik.Core.Services
{
	public enum OS
	{
		IOS,
		Android
	}
}
