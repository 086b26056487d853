/*
 * Shows one instruction label at a time, with next and previous buttons and a page header.
 * nextPage and prevPage clamp currentPage and then call updateVisibilities, which redraws the
 * buttons, the labels and the header.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class Instructions : MonoBehaviour {

	private int currentPage;

	public UIButton nextPageButton;
	public UIButton prevPageButton;
	public UILabel header;
	public List<UILabel> labelPages = new List<UILabel>();

	private void Start () {
		currentPage = 0;
		updateVisibilities ();
	}

	private void Update () {	
	}

	private void nextPage()
	{
		// The index stays on the last page; the next button is already hidden there.
		if ( currentPage < ( labelPages.Count - 1 ) )
		{
			currentPage++;
		}

		updateVisibilities();
	}

	private void updateVisibilities()
	{
		// Any exception, such as an empty labelPages list, is swallowed and stops the rest of the
		// refresh.
		try
		{
			nextPageButton.gameObject.SetActive( currentPage < ( labelPages.Count - 1 ) );
			prevPageButton.gameObject.SetActive( currentPage > 0 );
			
			foreach ( UILabel label in labelPages )
			{
				label.gameObject.SetActive( false );
			}
			
			labelPages[ currentPage ].gameObject.SetActive( true );

			// Pages are shown 1-based, so index 0 of 3 pages fills the header with 1 and 3.
			header.text = String.Format(TextStrings.INSTRUCTIONS_HEADER, (currentPage + 1), labelPages.Count);
		}
		catch ( Exception )
		{
		}
	}

	private void prevPage()
	{
		if ( currentPage > 0)
		{
			currentPage--;
		}

		updateVisibilities();
	}

}
