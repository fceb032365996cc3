namespace CalriTix.UserForms
{
    /// <summary>
    /// The message that a print was saved: the question's message form with the print's text.
    /// </summary>
    public class Form_PrintSavedMess : Form_QuestionSavedMess
    {
        public Form_PrintSavedMess()
        {
            this.label1.Text = "プリントをデータベースに登録しました！";
            this.Name = "Form_PrintSavedMess";
            this.Text = "プリントの保存";
        }
    }
}
