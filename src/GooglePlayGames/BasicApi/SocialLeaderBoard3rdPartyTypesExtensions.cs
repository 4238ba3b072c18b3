namespace GooglePlayGames.BasicApi
{
   /// <summary>
   /// A delegate called when the user selects an invitation from the native invitation inbox.
   /// </summary>
   public delegate void InvitationReceivedDelegate(Multiplayer.Invitation invitation, bool shouldAutoAccept);

   /// <summary>
   /// A delegate called to encrypt or decrypt a byte array.
   /// </summary>
   public delegate byte[] BufferEncrypter(bool encrypt, byte[] data);
}
