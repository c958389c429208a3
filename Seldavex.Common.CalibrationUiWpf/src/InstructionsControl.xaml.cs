/*
 * Shows instructions either as plain text in a built-in text block or as arbitrary content in a
 * container; the ContentProperty attribute routes XAML child content to TextContent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Seldavex.Common.CalibrationUiWpf
{
    /// <summary>
    ///     Interaction logic for InstructionsControl.xaml
    /// </summary>
    [ ContentProperty( "TextContent" ) ]
    public partial class InstructionsControl
    {
        public InstructionsControl()
        {
            InitializeComponent();
        }

        [System.ComponentModel.Category( "Behavior" )]
        [System.ComponentModel.Bindable( true )]
        public string Text
        {
            get { return textBlockInstructions.Text; }
            set { textBlockInstructions.Text = value; }
        }


        [System.ComponentModel.Category( "Behavior" )]
        [System.ComponentModel.Bindable( true )]
        public object TextContent
        {
            get { return contentContainer.Content; }
            set
            {
                // A string is copied into the text block, which is put back into the container,
                // replacing any earlier non-text content.
                var stringText = value as string;
                if( stringText != null )
                {
                    Text = stringText;
                    contentContainer.Content = textBlockInstructions;
                    return;
                }
                contentContainer.Content = value;
            }
        }

        /// <summary>
        /// Returns null when the current content is not a T.
        /// </summary>
        public T GetContent<T>() where T: class
        {
            return contentContainer.Content as T;
        }
    }
}
