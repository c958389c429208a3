/*
 * Hosts a FlowDocument that is edited in a RichTextBox and shown in a FlowDocumentReader, each
 * holding its own parsed copy of FlowDoc. Edits count only while IsEditMode is true. They set
 * HasChanged, which raises DocumentContentChanged, and text past the character limit is rolled
 * back to the last RTF snapshot within the limit. Any change to IsSaved commits the editor's copy
 * into FlowDoc and raises Save. Leaving edit mode with unsaved changes, or calling
 * CancelTheChanges, raises Cancel and reloads the saved document. Both paths then reset
 * IsCharmaxReached, HasChanged and IsEditMode, in that order.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;

namespace SELDAVEX.Common.UI.Controls
{
    [TemplatePart(Name = "PART_editor", Type = typeof(RichTextBox))]
    [TemplatePart(Name = "PART_reader", Type = typeof(FlowDocumentReader))]
    public class RichTextEditor : Control
    {
        /// <summary>
        /// True after an edit was rolled back for exceeding the limit, false after an edit within
        /// it; save and cancel also reset it to false.
        /// </summary>
        public static readonly DependencyProperty IsCharmaxReachedProperty = DependencyProperty.Register("IsCharmaxReached", typeof(bool), typeof(RichTextEditor), new PropertyMetadata(false));
        public bool IsCharmaxReached
        {
            get { return (bool)GetValue(IsCharmaxReachedProperty); }
            set { SetValue(IsCharmaxReachedProperty, value); }
        }

        /// <summary>
        /// The callback runs on every change, to true or to false, because a boxed bool is never
        /// null. A binding must therefore flip the value again to request another save.
        /// </summary>
        public static readonly DependencyProperty IsSavedProperty = DependencyProperty.Register("IsSaved", typeof(bool), typeof(RichTextEditor), new PropertyMetadata(false, IsSavedPropertyChanged));
        public bool IsSaved
        {
            get { return (bool)GetValue(IsSavedProperty); }
            set { SetValue(IsSavedProperty, value); }
        }

        public static readonly RoutedEvent SaveEvent = EventManager.RegisterRoutedEvent("Save", RoutingStrategy.Bubble, typeof(RoutedEventHandler),
            typeof(RichTextEditor));

        public static readonly RoutedEvent CancelEvent = EventManager.RegisterRoutedEvent("Cancel", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(RichTextEditor));

        public static readonly RoutedEvent ChangedEvent = EventManager.RegisterRoutedEvent("DocumentContentChanged", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(RichTextEditor));


        /// <summary>
        /// RTF of the last document state within the limit, used as the rollback point; null until
        /// the first counted edit.
        /// </summary>
        private string oldRtf;
        /// <summary>
        /// Counted against TextRange.Text, which includes the line-break characters between
        /// paragraphs, so breaks use up part of the 5500.
        /// </summary>
        private const int maxNumberOfChars = 5500;
        private RichTextBox richTextBox;
        private FlowDocumentReader flowDocumentReader;
        private string plainText;
        private int totalCharacters;

        /// <summary>
        /// Its callback raises DocumentContentChanged on every change, including the reset to false
        /// after a save or cancel.
        /// </summary>
        public static readonly DependencyProperty HasChangedProperty =
            DependencyProperty.Register("HasChanged", typeof(bool), typeof(RichTextEditor), new PropertyMetadata(false, HasChangedPropertyChanged));

        public static readonly DependencyProperty FlowDocProperty =
            DependencyProperty.Register("FlowDoc", typeof(FlowDocument), typeof(RichTextEditor), new PropertyMetadata(FlowDocPropertyChanged));

        public static readonly DependencyProperty ToolbarVisibilityProperty =
            DependencyProperty.Register("ToolbarVisibility", typeof(Visibility), typeof(RichTextEditor), new PropertyMetadata(Visibility.Visible,
                                                                                                                               ToolbarVisibilityChanged));
        public static readonly DependencyProperty IsEditModeProperty =
            DependencyProperty.Register("IsEditMode", typeof(bool), typeof(RichTextEditor), new PropertyMetadata(false, IsEditModePropertyChanged));

        private ToolBar toolbar;

        public event RoutedEventHandler Save
        {
            add { this.AddHandler(SaveEvent, value); }
            remove { this.RemoveHandler(SaveEvent, value); }
        }

        public event RoutedEventHandler Cancel
        {
            add { this.AddHandler(CancelEvent, value); }
            remove { this.RemoveHandler(CancelEvent, value); }
        }

        public event RoutedEventHandler DocumentContentChanged
        {
            add { this.AddHandler(ChangedEvent, value); }
            remove { this.RemoveHandler(ChangedEvent, value); }
        }

        static void HasChangedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d == null || e.NewValue == null)
            {
                return;
            }
            ((RichTextEditor)d).DocumentChanged();
        }

        //Public Attributes
        public bool HasChanged
        {
            get { return (bool)GetValue(HasChangedProperty); }
            set { SetValue(HasChangedProperty, value); }
        }

        public FlowDocument FlowDoc
        {
            get { return (FlowDocument)GetValue(FlowDocProperty); }
            set { SetValue(FlowDocProperty, value); }
        }

        /// <summary>
        /// The editor and the reader each get their own copy of the new document, so edits leave
        /// FlowDoc untouched until SaveChanges.
        /// </summary>
        static void FlowDocPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RichTextEditor rte = (RichTextEditor)d;
            if (rte.richTextBox != null)
            {
                // Loading the document does not count as an edit.
                rte.richTextBox.TextChanged -= rte.RichTextBoxOnTextChanged;
                rte.richTextBox.Document = XamlReader.Parse(XamlWriter.Save(rte.FlowDoc ?? new FlowDocument())) as FlowDocument;
                rte.richTextBox.TextChanged += rte.RichTextBoxOnTextChanged;
            }

            if (rte.flowDocumentReader != null)
            {
                rte.flowDocumentReader.Document = XamlReader.Parse(XamlWriter.Save(rte.FlowDoc ?? new FlowDocument())) as FlowDocument;
            }
        }

        public Visibility ToolbarVisibility { get { return (Visibility)GetValue(ToolbarVisibilityProperty); } set { SetValue(ToolbarVisibilityProperty, value); } }

        static void IsEditModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d == null || e.NewValue == null)
            {
                return;
            }

            RichTextEditor rte = (RichTextEditor)d;

            // Entering or leaving edit mode with unsaved changes discards them. CancelTheChanges
            // sets IsEditMode to false again, but HasChanged is already false by then, so the
            // nested callback does nothing.
            if (rte.HasChanged)
            {
                rte.CancelTheChanges();
            }
        }

        public bool IsEditMode
        {
            get { return (bool)GetValue(IsEditModeProperty); }
            set { SetValue(IsEditModeProperty, value); }
        }

        //Constructor
        public RichTextEditor()
            : base()
        {
            // Matches the default value, so no change callback runs and no event is raised here.
            this.HasChanged = false;
        }

        static RichTextEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RichTextEditor), new FrameworkPropertyMetadata(typeof(RichTextEditor)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            richTextBox = GetTemplateChild("PART_editor") as RichTextBox;
            flowDocumentReader = GetTemplateChild("PART_reader") as FlowDocumentReader;
            // One copy is parsed for the editor, and the reader gets a second copy made from it.
            var document = XamlReader.Parse(XamlWriter.Save(FlowDoc ?? new FlowDocument())) as FlowDocument;
            if (richTextBox != null)
            {
                if (document != null)
                {
                    richTextBox.Document = document;

                    // The caret starts after the last character, so typing appends.
                    richTextBox.CaretPosition = richTextBox.CaretPosition.DocumentEnd;
                }

                // Hooked after the document is assigned, so loading it does not count as an edit.
                richTextBox.TextChanged += RichTextBoxOnTextChanged;
            }

            // A document has one host, so the reader gets a copy of its own.
            if (flowDocumentReader != null && document != null)
            {
                flowDocumentReader.Document = XamlReader.Parse(XamlWriter.Save(document)) as FlowDocument;
            }
        }

        private static void IsSavedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d == null || e.NewValue == null)
            {
                return;
            }

            ((RichTextEditor)d).SaveChanges();
        }

        private static void ToolbarVisibilityChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            RichTextEditor rte = dependencyObject as RichTextEditor;
            if (rte != null && rte.toolbar != null)
            {
                rte.toolbar.Visibility = (Visibility)dependencyPropertyChangedEventArgs.NewValue;
            }

        }

        public void CancelTheChanges()
        {

            RoutedEventArgs eventArg = new RoutedEventArgs(CancelEvent);
            // Cancel is raised before the flags are reset, so handlers still see HasChanged and
            // IsEditMode as they were.
            this.RaiseEvent(eventArg);
            // Assigned right to left: IsCharmaxReached first, then HasChanged (raising
            // DocumentContentChanged if it was true), then IsEditMode, whose callback then finds
            // HasChanged false.
            IsEditMode = HasChanged = IsCharmaxReached = false;
            // The editor is given the saved document again, so the cancelled edits are gone.
            FlowDocPropertyChanged(this, new DependencyPropertyChangedEventArgs());

        }

        public void DocumentChanged()
        {
            RoutedEventArgs eventArg = new RoutedEventArgs(ChangedEvent);
            // Called from the HasChanged callback, so it fires only when that flag actually flips.
            this.RaiseEvent(eventArg);
        }

        public void SaveChanges()
        {
            // A save with no pending edits does nothing and raises no Save.
            if (HasChanged)
            {
                // FlowDoc is set before Save is raised, so handlers read the edited document. It
                // is a parsed copy, so later edits do not change the saved document.
                FlowDoc = XamlReader.Parse(XamlWriter.Save(richTextBox.Document)) as FlowDocument;
                RoutedEventArgs eventArg = new RoutedEventArgs(SaveEvent);
                this.RaiseEvent(eventArg);
                // The same right-to-left reset as in CancelTheChanges.
                IsEditMode = HasChanged = IsCharmaxReached = false;
            }
        }

        void RichTextBoxOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            // Changes made outside edit mode are not tracked, and the limit does not apply to
            // them.
            if (!IsEditMode)
                return;
            // Only the first edit flips HasChanged and raises DocumentContentChanged; later edits
            // set the same value and raise nothing.
            HasChanged = true;
            if (richTextBox == null)
            {
                return;
            }
            plainText = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd).Text;
            totalCharacters = (int)plainText.LongCount();
            // For example, at 5400 characters the state is snapshotted. A paste that reaches 5600
            // takes the else branch, and the 5400-character snapshot is restored.
            if (totalCharacters <= maxNumberOfChars)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    TextRange range = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                    range.Save(stream, DataFormats.Rtf);
                    // The restore decodes with the same Encoding.Default, so the bytes round-trip
                    // through one encoding.
                    oldRtf = Encoding.Default.GetString(stream.ToArray());
                    stream.Close();
                    IsCharmaxReached = false;
                }
            }
            else
            {
                // Detached because loading the snapshot is itself a text change and would re-enter
                // this handler.
                richTextBox.TextChanged -= RichTextBoxOnTextChanged;
                IsCharmaxReached = true;
                // With no snapshot yet, as when the first counted edit already exceeds the limit,
                // the oversized text stays and only the flag is set.
                if (oldRtf != null)
                {
                    MemoryStream stream = new MemoryStream(System.Text.Encoding.Default.GetBytes(oldRtf));

                    // Selecting everything makes Load replace the whole document with the
                    // snapshot.
                    richTextBox.SelectAll();
                    richTextBox.Selection.Load(stream, DataFormats.Rtf);
                    // Collapses the selection at the end, so the caret sits after the restored
                    // text.
                    richTextBox.Selection.Select(richTextBox.Document.ContentEnd, richTextBox.Document.ContentEnd);
                    Keyboard.Focus(richTextBox);

                    stream.Close();
                }
                richTextBox.TextChanged += RichTextBoxOnTextChanged;
            }
        }
    }
}
