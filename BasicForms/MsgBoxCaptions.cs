namespace BasicForms
{
	/// <summary>
	/// Button captions of the message boxes (WpfMsgBox, FrmMsgBox). Codes are compared exactly, so
	/// they are case-sensitive. Any other code, including null, gets the English captions.
	/// </summary>
	internal static class MsgBoxCaptions
	{
		/// <summary>
		/// Yes, No, Cancel and Send, in this order.
		/// </summary>
		internal static string[] YesNoCancelSend(string sJezyk)
		{
			if (sJezyk == "PL") return new[] { "Tak", "Nie", "Anuluj", "Wyślij" };
			if (sJezyk == "HI") return new[] { "Sí", "No", "Cancelar", "Enviar" };
			if (sJezyk == "FR") return new[] { "Oui", "Non", "Annuler", "Envoyer" };
			if (sJezyk == "NI") return new[] { "Ja", "Nein", "Abbrechen", "Senden" };
			return new[] { "Yes", "No", "Cancel", "Send" };
		}

		/// <summary>
		/// This caption is used only for the plain OK layout, where the single button reads as Close
		/// rather than OK.
		/// </summary>
		internal static string GetCloseButtonText(string sJezyk)
		{
			if (sJezyk == "PL") return "Zamknij";
			if (sJezyk == "HI") return "Cerrar";
			if (sJezyk == "FR") return "Fermer";
			if (sJezyk == "NI") return "Schließen";
			return "Close";
		}
	}
}
