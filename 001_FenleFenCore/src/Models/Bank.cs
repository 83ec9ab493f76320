/*
 * Members are numbered from 1, so default(Bank), which is 0, matches no named member.
 */
namespace FenleFen.Core.Models
{
	public enum Bank
	{
		ABN = 1,
		ING = 2,
		Rabobank = 3,
		Regiobank = 4
	}
}
