namespace CoupledWheelDrive
{
	/* codes of MultiPlayer.sendValue: friend asks the other player to add him as a friend, with
	 * yesfriend or nofriend as the value (read by MultiPlayerPosControl.SendValue)*/
	public enum socketValues
	{
		friend = 4,
		yesfriend = 3,
		nofriend = 4
	}
}
