/*
 * The values are powers of two, so one offer can combine several flags with |.
 */
using System;

[Flags]
public enum InAppOfferFlags
{
	None = 0,
	Autoload = 1,
	Best = 2,
	Popular = 4
}
